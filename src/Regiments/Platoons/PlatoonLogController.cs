/*
 * Writes a game log entry when a player platoon is destroyed or retreats.
 */
using meldefen.Regiments.Audio;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.Units;

namespace meldefen.Regiments.Platoons
{
    public class PlatoonLogController : PlatoonBaseClass
    {
        /// <summary>
        /// The base handler always runs first. A log entry is added only if IsEventApplicable
        /// accepts the platoon and it belongs to the player; the entry carries its display name,
        /// side and XZ position.
        /// </summary>
        protected override void PltRemovedHandler(PlatoonCore plt, PlatoonDeathEventData pded)
        {
            base.PltRemovedHandler(plt, pded);
            if (!IsEventApplicable(plt)) return;
            if (!platoon.isPlayerPlatoon) return;
            // Only Destroyed and Retreated end states are logged; any other state adds no message.
            if (pded.eolState == ePltEOLState.Destroyed)
            {
                GameLogManager.AddMessage(new GameLogMessage(eLogActionTypes.Destroyed, parameters.displayName, platoon.side, positionXZ));
            }
            else if (pded.eolState == ePltEOLState.Retreated)
            {
                GameLogManager.AddMessage(new GameLogMessage(eLogActionTypes.Retreated, parameters.displayName, platoon.side, positionXZ));
            }
        }
    }
}
