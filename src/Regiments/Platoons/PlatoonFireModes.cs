using UnityEngine;

namespace meldefen.Regiments.Platoons
{
    // Typically you select eFireMode , and then platoon behavior is regulated by receiving Commands to fire on unit
    // The module also auto enables if platoon is shot and is in HoldFire mode 
    public class PlatoonFireModes : PlatoonBaseClass
    {
        // Current fire mode (instant)
        public eFireMode currentMode { get; protected set; }
        

        /// <summary>
        /// Sets the mode directly, with no delay or validation.
        /// </summary>
        public void SwitchTo(eFireMode newMode)
        {
            currentMode = newMode;
        }

        float switchTimer;
        const float autoSwitchDelay = 25f;
        private void Update()
        {
            // A timer of zero means no recent automatic switch, so the check may run again.
            if (switchTimer == 0)
            {
                // Only a spotted platoon under fire above 0.2 leaves HoldFire; the 25 second timer
                // then holds off another automatic switch.
                if (status.spottedStatus.isActive && status.underFireStatus.combinedValue > 0.2f)
                {
                    if (currentMode == eFireMode.HoldFire)
                    {
                        SwitchTo(eFireMode.FireAtWill);
                        switchTimer = autoSwitchDelay;
                    }
                }
            }

            switchTimer = Mathf.Max(0, switchTimer - Time.deltaTime);
        }
    }
}
