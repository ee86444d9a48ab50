/*
 * Asset that holds a task force setting and, when asked for a script chain, builds a
 * TutorialAdvancedScriptChain from itself.
 */
using UnityEngine;
using meldefen.Regiments;

namespace meldefen.Regiments.MissionScript {
	[CreateAssetMenu (menuName = "Gameplay/Scripts/Advanced Tutorial ScriptChain")]
	public class TutorialAdvancedScriptChainParameters : ScriptChainParametersBase {
		public TaskForceParameters caTF;
	
		public override ScriptChainBase MakeScriptChain() {
			return new TutorialAdvancedScriptChain(this);
		}
	}
}
