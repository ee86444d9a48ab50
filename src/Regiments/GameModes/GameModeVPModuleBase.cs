/*
 * This is the shared base for vote-point modules. It subscribes to the session-finished event when
 * the scene is set up and unsubscribes when the scene unloads. When the session finishes it sets
 * isStopped, and subclasses check that flag to stop awarding points.
 */
using meldefen.Regiments.Zones;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public abstract class GameModeVPModuleBase : SceneBehaviour
    {
        protected bool isStopped;

        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();
            GameController.active.SessionFinished += SessionFinishedHandler;
        }

        protected override void OnSceneUnloading()
        {
            base.OnSceneUnloading();
            GameController.active.SessionFinished -= SessionFinishedHandler;
        }

        private void SessionFinishedHandler(eSessionEndType endType)
        {
            // The handler unsubscribes itself first, so it runs once. The later removal during
            // unloading then removes nothing.
            GameController.active.SessionFinished -= SessionFinishedHandler;
            isStopped = true;
        }
    }
}
