/*
 * Saves one obstacle array's durability, side, parameters GUID, placement and player visibility,
 * and on load builds a new array from them through MobilityObstacleFactory.
 */
using System;
using UnityEngine;

namespace meldefen.Regiments.SaveStates
{
	[Serializable]
	public class ObstacleSaveState : SaveStateBase
	{
		public float durability;
		public eSides side;
		public string parametersGuid;
		public bool isSpotted;
		public Vector3 position;
		public Quaternion rotation;
        

		public void Save(MobilityObstacleArray obstacle)
		{
			// For a breached obstacle, Save returns at once and leaves every field as it was.
			if (obstacle.isBreached) return;
			durability = obstacle.durability;
			side = obstacle.side;
			parametersGuid = GUIDManager.SOtoGuid(obstacle.parameters);
			position = obstacle.transform.position;
			rotation = obstacle.transform.rotation;
			isSpotted = obstacle.IsVisibleToPlr();
			
		}

		public void Load()
		{
			var parameters = GUIDManager.GuidToSO<ObstacleParameters>(parametersGuid);
			var obstacleArray = MobilityObstacleFactory.Construct(Matrix4x4.TRS(position, rotation, Vector3.one), parameters, side);
			obstacleArray.SetDurability(durability);
			// Only Blue's visibility is restored: direct line of sight if it was spotted, none
			// otherwise.
			obstacleArray.SetVisibility(eSides.Blue, isSpotted ? eVisibility.DirectLOS : eVisibility.NoLOS);
		}
	}
}
