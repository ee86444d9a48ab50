/*
 * Gameplay zone that only carries an exitToStage integer, -1 unless set.
 */
namespace meldefen.Regiments.Zones {
    public class ExitZone : GameplayZoneBase {
        public int exitToStage = -1;
    }
}
