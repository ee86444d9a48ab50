/*
 * Scene holder for the two enemy spawn events started by the ambush step.
 */
using UnityEngine;

namespace meldefen.Regiments.MissionScript {
	public class TutorialBasicScriptEvents : MonoBehaviour {
		public SpawnPlatoonScriptEvent enySpawn1;
		public SpawnPlatoonScriptEvent enySpawn2;
	}
}
