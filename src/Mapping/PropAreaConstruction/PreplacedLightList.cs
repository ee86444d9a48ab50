/*
 * Asset listing light parameter variants, created from the Map/Props/LightsList menu.
 */
using UnityEngine;
using System.Collections.Generic;

namespace meldefen.Mapping.PropAreaConstruction
{
	[CreateAssetMenu(menuName = "Map/Props/LightsList")]
	public class PreplacedLightList : ScriptableObject
	{
		public List<PreplacedLightParameters> lightVariants;
	}
}
