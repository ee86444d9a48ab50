/*
 * At start, each controller copies the manager's layer mask into its Light's culling mask, so the
 * manager singleton must exist before any controller's Start runs.
 */
using UnityEngine;

namespace meldefen
{
    public class ParticleLightLayerController : MonoBehaviour
    {
        void Start()
        {
            GetComponent<Light>().cullingMask = ParticleLightLayerManager.active.layers;
        }
    }


    public class ParticleLightLayerManager : MonoBehaviour
    {
        public LayerMask layers;

        static SingletonAccessor<ParticleLightLayerManager> ia = new SingletonAccessor<ParticleLightLayerManager>();
        public static ParticleLightLayerManager active { get { return ia.instance; } }

    }
}
