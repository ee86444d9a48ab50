/*
 * Draws a health bar with a trailing damage segment. hpBar fills to the current relative HP, and
 * lagBarRT spans from there to a lagging value. A damage event of at least 0.5 starts a 0.35
 * second timer. The lagging value moves only once the timer is done or the gap exceeds 0.33, and
 * then eases toward current HP.
 */
using UnityEngine;
using UnityEngine.UI;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Platoons.Damage;

namespace meldefen.Regiments.GUI.WorldGUI
{
    public class PltHPBar_RedLag : WorldUIModulePlatoonLinked
    {
        public Image hpBar;

        public RectTransform lagBarRT;
        public RectTransform parentRT;

        public Color hpColor;
        public Color dmgColor;

        private const float minDmgSensitivity = 0.5f;
        private const float lag = 0.35f;

        private float parentWidth;
        private float rightVal, leftVal;
        private RTTimer lagTimer;


        protected override void OnEnable()
        {
            base.OnEnable();

            platoon.events.Damaged += DamageEventHandler;

            parentWidth = Mathf.Abs(parentRT.rect.width);

            // Stopped and forced finished right away so that the first qualifying damage event can
            // start it.
            lagTimer = TimerManager.active.GetRTPersistentTimer(lag);
            lagTimer.Stop();
            lagTimer.ForceFinish();

            // Both ends start equal, so the lag segment starts with zero width.
            leftVal = rightVal = platoon.health.relativeHP;

            UpdateBar();
        }

        private void OnDisable() 
        {
            TimerManager.active.RemovePersistentTimer(lagTimer);

            platoon.events.Damaged -= DamageEventHandler;
        }

        protected virtual void Update()
        {
            leftVal = platoon.health.relativeHP;
            hpBar.fillAmount = leftVal;

            // Eases by unscaledDeltaTime per frame: rightVal 0.8, current 0.6 and a 0.02 s frame
            // give 0.796.
            if (lagTimer.isDone || Mathf.Abs(rightVal - leftVal) > 0.33f)
                rightVal = Mathf.Lerp(rightVal, leftVal, Time.unscaledDeltaTime / 1f);

            if (rightVal != leftVal)
            {
                UpdateBar();
            }
        }

        private void UpdateBar()
        {
            // The segment is inset by the current HP width and sized by the gap: with width 200,
            // leftVal 0.6 and rightVal 0.8 it gets inset 120 and size 40.
            lagBarRT.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, leftVal * parentWidth, parentWidth * (rightVal - leftVal));
        }

        private void DamageEventHandler(DamageData dmgData)
        {
            // Hits while the timer runs do not restart it, and damage below 0.5 is ignored.
            if (lagTimer.isDone && dmgData.damage >= minDmgSensitivity)
            {
                lagTimer.Start();
            }
        }
    }
}
