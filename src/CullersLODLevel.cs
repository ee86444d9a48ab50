using UnityEngine;

namespace meldefen.Regiments.InstancedDrawers
{
    public class CullersLODLevel : MonoBehaviour { }
}
