/*
 * A creatable asset that holds one environment's ambient combat clips and its low- and high-tempo
 * music lists. AmbientCombatManager reads ambientCombatClips from the active scene.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.Audio
{
	[CreateAssetMenu(menuName = "Gameplay/Audio/AudioEnvironment")]
	public class AudioEnvironmentParameters : ScriptableObject
	{
		public List<AudioClip> ambientCombatClips;
		public List<AudioClip> musicClips_LoTempo;
		public List<AudioClip> musicClips_HiTempo;
		public bool allowToCombatTransition = true;   // Set false if does not transition to combat
	}
}
