/*
 * Empty abstract component that preprocessing behaviours can derive from to share one common base
 * type.
 */
using UnityEngine;
namespace meldefen
{
    public abstract class BasePreprocessor : MonoBehaviour
    {
        
    }
}
