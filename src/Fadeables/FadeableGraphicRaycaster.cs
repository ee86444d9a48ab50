/*
 * Turns this object's required GraphicRaycaster on only while the parent FadeGroup's fadeT is
 * above 0.25, checked at Start and every frame. UI under a mostly hidden group therefore ignores
 * pointer input.
 */
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Fadeables
{
    [RequireComponent(typeof(GraphicRaycaster))]
    public class FadeableGraphicRaycaster : DependentFadeableBase
    {
        GraphicRaycaster raycaster;

        protected override void Awake()
        {
            base.Awake();

            raycaster = GetComponent<GraphicRaycaster>();
        }

        private void Start()
        {
            UpdateCG();
        }

        private void Update()
        {
            UpdateCG();
        }

        private void UpdateCG()
        {
            if (fg == null)
                return;
            
            // The comparison is strict: exactly 0.25 disables the raycaster and 0.26 enables it.
            raycaster.enabled = fadeT > 0.25f;
        }
    }
}
