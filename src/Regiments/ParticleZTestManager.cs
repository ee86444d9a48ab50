/*
 * Switches the _ZTest property on every listed material between LessEqual (depth-tested) and
 * Always, and caches the current state so repeated calls with the same value skip the material
 * writes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

namespace meldefen.Regiments
{
    public class ParticleZTestManager : MonoBehaviour
    {
        public List<Material> materials;

        private int ztestID;

        private bool isZTestActive;

        public static ParticleZTestManager active => ia.instance;
        private void Awake()
        {
            this.ztestID = Shader.PropertyToID("_ZTest");
            this.isZTestActive = false;
        }

        private void OnDisable()
        {
            // Forced so the materials are reset to Always even if the cached state already says
            // disabled.
            SetZTest(false, true);
        }

        public void SetZTest(bool enable, bool force = false)
        {
            // force bypasses the cached state, for cases where the materials may not match
            // isZTestActive.
            if (!force && enable == isZTestActive)
                return;

            isZTestActive = enable;

            // The enum is cast to int and written as a float, because the shader reads _ZTest as a
            // numeric property.
            var ztest = (int)(isZTestActive ? CompareFunction.LessEqual : CompareFunction.Always);

            for (int i = 0; i < materials.Count; i++)
            {
                materials[i].SetFloat(ztestID, ztest);
            }
        }

        private static SingletonAccessor<ParticleZTestManager> ia = new SingletonAccessor<ParticleZTestManager>();
    }
}
