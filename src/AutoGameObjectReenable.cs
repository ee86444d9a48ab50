/*
 * Turns its own GameObject back on each time the scene set-up hook fires.
 */
using UnityEngine;

namespace meldefen {
    public class AutoGameObjectReenable : GlobalBehaviour
    {
        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();
            gameObject.SetActive(true);
        }
    }
}
