/*
 * Abstract base that listens to the global platoon-removed event while enabled and stops on
 * disable. Subclasses supply a side and override the empty handler.
 */
using meldefen.Regiments.Platoons;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
    public abstract class RemoveRetreatersModule : MonoBehaviour
    {
        protected abstract eSides side { get; }

        protected void OnEnable() {
            PlatoonEvents.PlatoonRemoved += PlatoonRemovedHandler;
        }

        private void OnDisable() {
            PlatoonEvents.PlatoonRemoved -= PlatoonRemovedHandler;
        }

        protected virtual void PlatoonRemovedHandler(PlatoonCore plt, PlatoonDeathEventData pded) {

        }
    }
}
