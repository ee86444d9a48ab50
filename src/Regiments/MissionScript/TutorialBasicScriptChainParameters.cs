/*
 * Asset holding the two starting platoons and the reinforcement task force for the basic tutorial;
 * MakeScriptChain builds the chain from it.
 */
using UnityEngine;

namespace meldefen.Regiments.MissionScript {
	[CreateAssetMenu (menuName = "Gameplay/Scripts/Basic Tutorial ScriptChain")]
	public class TutorialBasicScriptChainParameters : ScriptChainParametersBase {
		public PlatoonParameters playerPlt1;
		public PlatoonParameters playerPlt2;

		[Space (5)]
		public TaskForceParameters reinfTF;

		public override ScriptChainBase MakeScriptChain() {
			return new TutorialBasicScriptChain(this);
		}
	}
}
