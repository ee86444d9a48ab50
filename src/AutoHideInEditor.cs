/*
 * Empty MonoBehaviour flagged to run in edit mode, with no members.
 */
using UnityEngine;

namespace meldefen {
    [ExecuteInEditMode]
    public class AutoHideInEditor : MonoBehaviour
    {
    }
}
