/*
 * Rolls random morale outcomes for a platoon and applies them. Update counts a cooldown down to
 * zero. A roll made in combat resets the cooldown to fifteen seconds. The unit-loss handler rolls
 * only when the cooldown has expired and the platoon is at or below half strength, while
 * ReceiveSuppression rolls with no cooldown check. Each outcome is picked uniformly from
 * EventTable and then applied: it issues a retreat order, enables a timed affect through the
 * modifiers, or posts a floating status message.
 */
namespace meldefen.Regiments.Platoons
{
    using meldefen.Regiments.Units;
    using UnityEngine;

    public class PlatoonAdvMoraleModule : PlatoonBaseClass
    {
        public enum eMoraleEvent
        {
            None,
            Rout,
            Pinned,
            MoreSuppression,
            LessSuppression,
            Fury
        }

        /// <summary>
        /// Ten equally likely slots, so the odds out of 10 are: Rout 1, Pinned 2, MoreSuppression
        /// 2, None 2, LessSuppression 2, Fury 1.
        /// </summary>
        public static eMoraleEvent[] EventTable =
        {
            eMoraleEvent.Rout,
            eMoraleEvent.Pinned,
            eMoraleEvent.Pinned,
            eMoraleEvent.MoreSuppression,
            eMoraleEvent.MoreSuppression,
            eMoraleEvent.None,
            eMoraleEvent.None,
            eMoraleEvent.LessSuppression,
            eMoraleEvent.LessSuppression,
            eMoraleEvent.Fury
        };

        /// <summary>
        /// Seconds left before the unit-loss handler may roll again; zero means a roll is allowed.
        /// </summary>
        private float moraleRollDelay = 0f;
        private const float moraleRollPeriod = 15f;

        private void Update()
        {
            moraleRollDelay = Mathf.Max(0f, moraleRollDelay - Time.deltaTime);
        }

        private void UnitDeathHandler(UnitCore unit, UnitDeathEventData uded)
        {
            if (uded == null)
                return;
            // Losses from other platoons are ignored.
            if (uded.loss.platoon != platoon)
                return;
            // Half strength rounds up. With a maximum of 9 units the threshold is ceil(4.5) = 5,
            // so rolls start once 5 or fewer units remain.
            if (moraleRollDelay <= 0f && platoon.unitCount <= Mathf.Ceil(platoon.maxUnitCount * 0.5f))
                ApplyMoraleEvent(RollForMoraleEvent());
        }

        public void ReceiveSuppression(float value)
        {
            ApplyMoraleEvent(RollForMoraleEvent());
        }

        private eMoraleEvent RollForMoraleEvent()
        {
            // Outside combat the roll returns None and leaves the cooldown untouched.
            if (!status.IsInCombat)
                return eMoraleEvent.None;
            moraleRollDelay = moraleRollPeriod;
            var lostUnitDelta = Random.Range(0, 6);
            var suppressionDelta = Random.Range(0, 6);
            var feh = Random.Range(0, 0);
            // Random.Range with int arguments excludes the upper bound, so X runs from 0 to 9 for
            // the ten-entry table, and the clamp keeps the index in range.
            var X = Random.Range(0, EventTable.Length) + feh;
            var eventIndex = Mathf.Clamp(X, 0, EventTable.Length - 1);
            return EventTable[eventIndex];
        }

        public void ApplyMoraleEvent(eMoraleEvent moraleEvent)
        {
            switch (moraleEvent)
            {
                case eMoraleEvent.Rout:
                    new RetreatOrder(platoon).Issue();
                    PltStatusMessagesManager.active.AddMessage(platoon, eStatusMessageType.Negative,
                        "LS_FloatingMessage_Routed", true);
                    break;

                case eMoraleEvent.Pinned:
                    modifiers.EnableAffect(eAffectType.Affect_Pinned, 10f);
                    PltStatusMessagesManager.active.AddMessage(platoon, eStatusMessageType.Negative,
                        "LS_FloatingMessage_Pinned", true);
                    break;

                case eMoraleEvent.MoreSuppression:
                    // MoreSuppression feeds back into ReceiveSuppression, which rolls and applies
                    // a further event.
                    ReceiveSuppression(100f);
                    PltStatusMessagesManager.active.AddMessage(platoon, eStatusMessageType.Negative, "↓",
                        true);
                    break;

                case eMoraleEvent.LessSuppression:
                    PltStatusMessagesManager.active.AddMessage(platoon, eStatusMessageType.Negative, "↑", true);
                    break;

                case eMoraleEvent.Fury:
                    PltStatusMessagesManager.active.AddMessage(platoon, eStatusMessageType.Negative,
                        "LS_FloatingMessage_Fury", true);
                    modifiers.EnableAffect(eAffectType.Affect_Fury, 20f);
                    break;
            }
        }
    }
}
