using meldefen.Regiments.GameModes;
using meldefen.Regiments.Platoons;
using UnityEngine;

namespace meldefen.Regiments
{
	/// This component enables the specified game mode to add affects to spawned and used platoons (the player ones)
	/// ---------------------
	public class GameModeAffects : SceneBehaviour
	{
		// The flag used to signal wether the current game mode supports affects (attack/defence)
		private bool isValid;
		// The current game mode's difficulty
		private eModeDifficulty difficulty;

		private void OnEnable()
	    {
			// Stays false until a scene activates with a supported mode, so platoons spawning
			// before then get no affect.
			isValid = false;
	        //Add affects to all newly spawned platoons
	        PlatoonEvents.PlatoonFullSpawned += PlatoonAddedHandler;
	        PlatoonEvents.PlatoonRemoved += PlatoonRemovedHandler;
	    }

	    protected override void OnSceneActivated()
	    {
	        base.OnSceneActivated();

			GameModeSetup setup = GameController.active.gmSetup;
			// Only these four setup types carry a difficulty; any other mode leaves the component
			// inactive.
			if (setup is AtkGameModeSetup) { isValid = true; difficulty = (setup as AtkGameModeSetup).difficulty; }
			else if (setup is MobDefGameModeSetup) { isValid = true; difficulty = (setup as MobDefGameModeSetup).difficulty; }
			else if (setup is StatDefGameModeSetup) { isValid = true; difficulty = (setup as StatDefGameModeSetup).difficulty; }
			else if (setup is WarfareGameModeSetup) { isValid = true; difficulty = (setup as WarfareGameModeSetup).difficulty; }
		}

		private void OnDisable()
	    {
	        PlatoonEvents.PlatoonFullSpawned -= PlatoonAddedHandler;
	        PlatoonEvents.PlatoonRemoved -= PlatoonRemovedHandler;
	    }

	    void PlatoonAddedHandler(PlatoonCore plt)
	    {
			if(!isValid) { return; }
			if(difficulty != eModeDifficulty.Master) { return; }
			// On Master difficulty each player platoon gets the nerf affect with infinite
			// duration.
			if(plt.isPlayerPlatoon) { plt.AddAffect(eAffectType.Affect_MasterNerf, Mathf.Infinity); }
	    }

	    /// <summary>
	    /// Nothing needs undoing on removal.
	    /// </summary>
	    void PlatoonRemovedHandler(PlatoonCore plt, PlatoonDeathEventData pded)
	    {
	    }
	}
}
