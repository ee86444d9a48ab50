/*
 * Shows a floating score over each unit lost by the side opposite the active player, listening for
 * platoon unit-removal events from scene setup until scene unloading. The text is a plus sign
 * followed by the lost unit's individual price, drawn in the experience color.
 */
using meldefen.Regiments.GUI;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Units;
using UnityEngine;

namespace meldefen.Regiments.GameModes {
    public class DeathFloatingMessageManager : SceneBehaviour {
        protected override void OnSceneSetUp() {
            base.OnSceneSetUp();
            PlatoonEvents.UnitRemoved += UnitDeathHandler;
        }

        protected override void OnSceneUnloading() {
            base.OnSceneUnloading();
            PlatoonEvents.UnitRemoved -= UnitDeathHandler;
        }

        private void UnitDeathHandler(UnitCore unit, UnitDeathEventData uded) {
            // Removals that carry no death data get no message.
            if (uded == null) return;
            if (!SettingsManager.active.gameSettings.FloatingKillScore) return;
            if (DiplomacyUtils.GetOppositeSide(uded.loss.side) == GameQueries.activePlayer.side) {
                FloatingMessagesManager.active.AddMessage(uded.loss.position, "+" + uded.loss.unit.indivPrice.ToString(), FloatingMessagesManager.active.xpColor, 6f, 1f);
            }
        }
    }
}
