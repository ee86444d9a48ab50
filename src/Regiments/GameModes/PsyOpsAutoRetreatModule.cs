/*
 * Makes a commander's panicked platoons retreat on their own. After scene setup, a coroutine
 * checks one subordinate platoon per second in turn. When WantsToRetreat approves a platoon, the
 * coroutine issues a retreat order, shows a routed message and waits an extra 15 to 45 seconds.
 */
using System.Collections;
using UnityEngine;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.Platoons;
using System.Collections.Generic;

namespace meldefen.Regiments.GameModes
{
    public class PsyOpsAutoRetreatModule : SceneBehaviour
    {
        private Commander commander;
        private PsyopsEventCardParameters parameters;
        /// <summary>
        /// Round-robin index into subordinatePlatoons. It starts at 0 and is advanced before use,
        /// so with two or more platoons the first check lands on index 1.
        /// </summary>
        private int counter;

        public void Init(PsyopsEventCardParameters psyOpsParameters)
        {
            this.parameters = psyOpsParameters;
        }

        private void OnEnable()
        {
            commander = GetComponent<Commander>();
        }

        protected override void OnScenePostSetUp()
        {
            base.OnScenePostSetUp();
            StartCoroutine(MoraleCheckCoroutine());
        }

        private IEnumerator MoraleCheckCoroutine()
        {
            WaitForSeconds wfs = new WaitForSeconds(1f);

            while (true)
            {
                if (commander.subordinatePlatoons.Count > 0)
                {
                    // The modulo keeps the index valid when the list shrinks; for example, counter
                    // 4 with 3 platoons gives (4 + 1) % 3 = 2.
                    counter = (counter + 1) % commander.subordinatePlatoons.Count;

                    var platoon = commander.subordinatePlatoons[counter];
                    if (WantsToRetreat(platoon))
                    {
                        var order = new RetreatOrder(platoon);
                        order.Issue();

                        PltStatusMessagesManager.active.AddMessage(platoon, eStatusMessageType.Negative, "LS_FloatingMessage_Routed", true);
                        // After a retreat, this wait comes on top of the one-second wait below.
                        yield return new WaitForSeconds(Random.Range(15f, 45f));
                    }
                }

                yield return wfs;
            }
        }

        public bool WantsToRetreat(PlatoonCore platoon)
        {
            var cwar = 0f;

            if (platoon.suppression.currentState != eSupressionState.Panic)
            {
                return false;
            }

            // Veterancy lowers the score: Elite by 0.2, Veteran by 0.15, Tested by 0.08. Other
            // levels change nothing.
            switch (platoon.experience.XPLevel)
            {
                case eVeterancy.Elite:
                    cwar -= 0.2f;
                    break;
                case eVeterancy.Veteran:
                    cwar -= 0.15f;
                    break;
                case eVeterancy.Tested:
                    cwar -= 0.08f;
                    break;
            }

            if (platoon.ammo.ammoCritical)
            {
                cwar += 0.5f;
            }

            // Worked case: a Veteran platoon at 40% HP and full suppression scores -0.15 + 0.39 +
            // 0.6 = 0.84, which is below 1. With critical ammo the score becomes 1.34, and the
            // platoon retreats if it is in combat.
            cwar += Mathf.Lerp(0f, 0.65f, 1f - platoon.health.relativeHP);
            cwar += Mathf.Lerp(0f, 0.6f, platoon.suppression.relativeSuppression);

            if (cwar > 1f && platoon.status.IsInCombat)
            {
                return true;
            }

            return false;
        }
    }
}
