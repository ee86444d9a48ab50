using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace meldefen
{
    /// <summary>
    /// Aggressively turns a particular MonoBehaviour off and on.
    /// This can effectively 'reset' many common behaviour components,
    /// such as the Animator component.
    /// </summary>
    public class ComponentJerker : MonoBehaviour
    {
        /// <summary>
        /// Target component that is disabled and re-enabled four times a second for as long as it
        /// exists.
        /// </summary>
        public MonoBehaviour monBeh;

        void OnEnable()
        {
            // Without a target at enable time, no coroutine starts, even if monBeh is assigned
            // later.
            if (monBeh != null)
            {
                StartCoroutine(MBJerk());
            }
        }

        System.Collections.IEnumerator MBJerk()
        {
            // Realtime wait keeps the pulse going while time scale is 0.
            var wfs = new WaitForSecondsRealtime(0.25f);
            while (true)
            {
                if (NullChecks.isNotNull(monBeh))
                {
                    monBeh.enabled = false;
                    monBeh.enabled = true;
                }
                else
                {
                    // Ends the loop once the target is gone; re-enabling this component starts a
                    // new one.
                    break;
                }
                yield return wfs;
            }
        }
    }
}
