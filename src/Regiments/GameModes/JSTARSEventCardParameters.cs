/*
 * Starts a recon pulse effect by adding a ReconPulseManager to the game controller's object and
 * passing it this card's prefabs, sound, maxMiss, pulsePeriod and nonDetectChance; each Apply adds
 * another such component.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using meldefen.Mapping;
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.TacAids;
using meldefen.Regiments.Audio;

namespace meldefen.Regiments.GameModes
{
	[CreateAssetMenu(menuName = "Gameplay/EventCards/JSTARS")]
	public class JSTARSEventCardParameters : EventCardParametersBase
	{
		public float pulsePeriod = 10;
		public float maxMiss = 75;
		public float nonDetectChance = 0.1f;

		public GameObject singaturePrefab;
		public SoundParameters sound;
		public List<GameObject> addPrefabs;

		public override void Apply(){
			base.Apply();

			 GameController.active.gameObject.AddComponent<ReconPulseManager>()
				.Setup(singaturePrefab, addPrefabs, sound, maxMiss, pulsePeriod, nonDetectChance);
		}
	}
}
