/*
 * Empty component with no fields or behaviour.
 */
using UnityEngine;

namespace meldefen
{
    public class GrassDetailTextureMaker : MonoBehaviour
    {
    }
}
