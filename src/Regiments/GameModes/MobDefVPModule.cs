/*
 * Refreshes the blue victory bar on each scene update, once Init has supplied the game mode and
 * while the module is not stopped. The bar shows VPBank's blue progress and a bullet count derived
 * from zone usage.
 */
namespace meldefen.Regiments.GameModes
{
    public class MobDefVPModule : GameModeVPModuleBase
    {
        private MobDefGameMode gm;

        private bool isInit = false;

        public void Init(MobDefGameMode gm)
        {
            this.gm = gm;
            isInit = true;
        }

        protected override void SceneUpdate()
        {
            if (isStopped)
                return;

            if (isInit == false)
                return;

            UpdateVPCount();
        }

        protected virtual void UpdateVPCount()
        {
            GUI.PlayerGUI.VictoryBarPanel.active.SetBar(VPBank.active.BlueProgress, eSides.Blue);

            int adjustedMaxZones = gm.parameters.maxSimulatenousZones; 

            // Example: 6 total zones, a maximum of 2 at once and 3 used gives 6 + 1 - 2 - 3 = 2
            // bullets.
            int bulletCount = gm.totalZonesCount + 1 - adjustedMaxZones - MobDefZoneMonitor.active.zonesUsed;

            GUI.PlayerGUI.VictoryBarPanel.active.SetBulletPointCount(bulletCount, eSides.Blue);
        }
    }
}
