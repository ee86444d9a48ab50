/*
 * Empty marker component; GenResultsSceneGarbageCleaner.Clean spares root objects carrying it.
 */
using UnityEngine;

namespace meldefen.Regiments.SceneManagement
{
    public class NotSceneGarbage : MonoBehaviour
    {
    }
}
