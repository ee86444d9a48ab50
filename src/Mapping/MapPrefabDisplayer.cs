/*
 * Declares a component with no members that Unity also runs in edit mode.
 */
using UnityEngine;

namespace meldefen.Mapping
{
    [ExecuteInEditMode]
    public class MapPrefabDisplayer : MonoBehaviour
    {
    }
}
