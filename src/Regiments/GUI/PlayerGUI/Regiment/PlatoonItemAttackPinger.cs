/*
 * Blinks a canvas group while a platoon counts as attacked, setting its alpha from real time, and
 * shows no blinker otherwise.
 */
using UnityEngine;

namespace meldefen.Regiments.GUI.PlayerGUI.Regiment
{
    using Platoons;

    public class PlatoonItemAttackPinger : MonoBehaviour
    {
        public CanvasGroup blinkerCG;

        float t;

        void Start()
        {
            t = 0;
        }

        public void Hide()
        {
            blinkerCG.alpha = 0;
        }

        public void UpdatePinger(PlatoonCore platoon)
        {
            if(IsAttacked(platoon))
            {
                // PingPong on unscaled time moves alpha from 0 to 1 and back every two real
                // seconds, so the blink continues while the game is paused or time-scaled. For
                // example, a time of 1.5 gives alpha 0.5.
                t = Time.unscaledTime;
            }
            else
            {
                // A t of 0 gives alpha 0, so a platoon that is not attacked shows no blinker.
                t = 0;
            }

            blinkerCG.alpha = Mathf.PingPong(t, 1f);
        }

        bool IsAttacked(PlatoonCore platoon)
        {
            // A retreating platoon never counts as attacked.
            if(platoon.isRetreating)
            {
                return false;
            }

            if(platoon.parameters.isArtillery)
            {
                // For artillery only incoming fire counts, not combat.
                return platoon.status.IsUnderFire;
            }
            else
            {
                if (platoon.isCompany)
                {
                    // A company counts as attacked when its leader or any of its slavePlts is in
                    // combat or under fire.
                    return 
                        platoon.leaderModule.slavePlts.Exists( s => (s.status.IsInCombat || s.status.IsUnderFire) ) ||
                        platoon.status.IsInCombat ||
                        platoon.status.IsUnderFire;
                }
                else
                {
                    return platoon.status.IsInCombat || platoon.status.IsUnderFire;
                }
            }
        }
    }
}
