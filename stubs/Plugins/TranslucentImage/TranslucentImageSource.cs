// Stand-in for LeTai's TranslucentImageSource: the camera component that would provide the blurred
// background; does nothing.
using UnityEngine;

namespace LeTai.Asset.TranslucentImage
{
    public partial class TranslucentImageSource : MonoBehaviour
    {
    }
}
