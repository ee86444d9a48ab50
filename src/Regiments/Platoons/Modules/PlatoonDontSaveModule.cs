/*
 * Empty marker component with no fields or behavior of its own.
 */
using UnityEngine;

namespace meldefen.Regiments.Platoons.Modules
{
    public class PlatoonDontSaveModule : MonoBehaviour
    {
    }
}
