/*
 * Unloads the selected platoons. During deployment this happens at once; otherwise an unload order
 * is issued.
 */
namespace meldefen.Regiments.UserActions {
    using System.Collections.Generic;
    using UnityEngine;
    using Platoons;
    using Platoons.Modules;

    public class UnloadUserAction : UserAction {
        private static SceneSingletonAccessor<UnloadUserAction> _instance = new SceneSingletonAccessor<UnloadUserAction>();
        public static UnloadUserAction instance { get { return _instance.instance; } }
        
        public void UnloadSelectedGroup() {
            if (!hasGroupSelected || inputState.isInputDisabled)
                return;
            // During deployment only carrier platoons are handled. Each one unloads instantly, and
            // all of them are undeployed in a second pass after every unload has run.
            if (inputState.isInDeployment) {
                List<PlatoonCore> plts = new List<PlatoonCore>();
                foreach (var plt in selection.list) {
                    if (plt.parameters.isCarrier) {
                        plt.GetComponent<PlatoonCarryModule>().InstantUnload();
                        plts.Add(plt);
                    }
                }
                
                for (int i = 0; i < plts.Count; i++)
                    plts[i].Undeploy();
            }
            else {
                // Outside deployment the whole selection gets one unload order, added to queued
                // orders when Shift is held.
                new UnloadOrder(selection.list, isAdditive).Issue();
            }
        }
        
        
    }
}
