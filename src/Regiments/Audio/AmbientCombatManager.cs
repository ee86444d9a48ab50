/*
 * Loads the active scene's ambient combat clips during scene setup and creates one audio source
 * for them, routed to the ambient-combat mixer group.
 */
using meldefen.Regiments.SceneManagement;

namespace meldefen.Regiments.Audio
{
    public class AmbientCombatManager : SingleSourceAudioManagerBase
	{
		protected override void OnSceneSetUp()
		{
			base.OnSceneSetUp();

			clips = MapLoadingController.active.activeScene.audioEnv.ambientCombatClips;
			aSource = MakeSource("AmbCombatSource");
			aSource.outputAudioMixerGroup = AudioVolumeManager.active.ChAmbietCombat;
		}
	}
}
