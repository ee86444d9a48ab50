/*
 * Scene component that only stores references to platoon and obstacle spawn events. Space
 * attributes arrange the references into groups in the inspector. Single events sit beside lists,
 * so one slot can hold several spawns of the same kind. No code in this class starts an event or
 * reads these fields; it is a plain holder that other code must fetch from the scene.
 */
using System.Collections.Generic;
using meldefen.Regiments;
using UnityEngine;

namespace meldefen.Regiments.MissionScript {
	public class TutorialAdvancedScriptEvents : MonoBehaviour {
		public SpawnPlatoonScriptEvent plrTypesSpawn_Armor;
		public SpawnPlatoonScriptEvent plrTypesSpawn_Mech;
	
		[Space (5)]
		public SpawnPlatoonScriptEvent plrMechSpawn;
	
		[Space (5)]
		public List <SpawnPlatoonScriptEvent> plrEngSpawns;
	
		public List <SpawnObstacleScriptEvent> obstacleSpawns;
	
		[Space (5)]
		public SpawnPlatoonScriptEvent plrReconSpawn;
	
		public SpawnPlatoonScriptEvent plrArtySpawn;
	
		public SpawnPlatoonScriptEvent enyReconArtySpawn1;
	
		[Space (5)]
		public List <SpawnPlatoonScriptEvent> enyFlankSpawns;
	
		public List <SpawnPlatoonScriptEvent> plrFlankSpawns;
	
		[Space (5)]
		public SpawnPlatoonScriptEvent plrSupplyStep_MLRSSpawn;
	
		public SpawnPlatoonScriptEvent plrSupplyStep_SupSpawn;
	
		[Space (5)]
		public List <SpawnPlatoonScriptEvent> enyCASpawns;

		public List <SpawnObstacleScriptEvent> enyCAobstacleSpawns;
		
		public List <SpawnPlatoonScriptEvent> enyCACounterAttackSpawns;
	}
}
