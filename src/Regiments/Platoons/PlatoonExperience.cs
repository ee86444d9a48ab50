/*
 * Tracks a platoon's experience points and veterancy level, and keeps exactly one level affect
 * enabled in the modifiers module. OnCustomSpawnInit must run first because it builds the
 * threshold table that SetLevel and AddExperience index. AddExperience then adds XP and raises the
 * level one step at a time, posting a floating message for each level-up.
 */
using UnityEngine;

namespace meldefen.Regiments.Platoons
{
    public class PlatoonExperience : PlatoonBaseClass
    {
        // Raw experience access
        public float XP { get; protected set; }

        // eVeterancy access
        public eVeterancy XPLevel { get; protected set; }

        private float[] xpRequirements;

        public void OnCustomSpawnInit(eVeterancy startLevel)
        {
            // The base requirement scales with price, and Mathf.Lerp clamps its factor, so a price
            // of 0 or less gives 90 and 200 or more gives 200. Example: a price of 100 gives 145,
            // so the thresholds become 0, 95.7, 192.85, 290 and 435.
            float scaledBaseXpReq = Mathf.Lerp(90f, 200f, platoon.parameters.price / 200f);

            xpRequirements = new float[5]
            {
            scaledBaseXpReq * 0f,
            scaledBaseXpReq * 0.66f,
            scaledBaseXpReq * 1.33f,
            scaledBaseXpReq * 2f,
            scaledBaseXpReq * 3f
            };

            SetLevel(startLevel);
        }

        public void SetLevel(eVeterancy level)
        {
            XPLevel = level;
            OnLevelChanged(XPLevel);

            // XP is set to the threshold for the new level, indexed by the level's integer value,
            // so the five-entry table must cover every level passed in.
            XP = level == eVeterancy.Green ? 0 : xpRequirements[(int)level];
        }

        public void AddExperience(float value)
        {
            if (XPLevel == eVeterancy.Elite) return;
            if (XPLevel == eVeterancy.Green) return;
            if (platoon.isSlave) return;
            if (platoon.isCompany) return;
            // XP is capped at the last threshold. Each call raises the level at most one step, so
            // a gain that crosses two thresholds promotes once now and once more on the next call.
            XP = Mathf.Min(xpRequirements[4], XP + value);

            if (XP >= xpRequirements[(int)XPLevel + 1])
            {
                XPLevel += 1;
                OnLevelChanged(XPLevel);
                PltStatusMessagesManager.active.AddMessage(platoon, eStatusMessageType.Neutral, "LS_FloatingMessage_LevelUp");
            }
        }

        // Level change callback, enables affects based on level
        private void OnLevelChanged(eVeterancy level)
        {
            modifiers.DisableAffect(eAffectType.Affect_ExpLevel_Green);
            modifiers.DisableAffect(eAffectType.Affect_ExpLevel_Tested);
            modifiers.DisableAffect(eAffectType.Affect_ExpLevel_Veteran);
            modifiers.DisableAffect(eAffectType.Affect_ExpLevel_Elite);

            switch (level)
            {
                case eVeterancy.Green:
                    modifiers.EnableAffect(eAffectType.Affect_ExpLevel_Green);
                    break;
                case eVeterancy.Tested:
                    modifiers.EnableAffect(eAffectType.Affect_ExpLevel_Tested);
                    break;
                case eVeterancy.Veteran:
                    modifiers.EnableAffect(eAffectType.Affect_ExpLevel_Veteran);
                    break;
                case eVeterancy.Elite:
                    modifiers.EnableAffect(eAffectType.Affect_ExpLevel_Elite);
                    break;
            }
        }
    }
}
