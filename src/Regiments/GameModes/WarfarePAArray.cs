/*
 * Holds a serialized list of OpPA entries and returns one by index; an out-of-range index throws.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.GameModes
{
	public class WarfarePAArray : MonoBehaviour
	{
		[SerializeField] protected List<OpPA> PAs;

		public OpPA GetPA(int index)
		{
			return PAs[index];
		}
	}
}
