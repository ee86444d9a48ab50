/*
 * Adds no members; gives forest parameters a separate shrub asset menu entry.
 */
using UnityEngine;

namespace meldefen.Mapping
{
	[CreateAssetMenu(menuName = "Map/AreaParameters/Shrub")]
	public class ShrubAreaParameters : ForestAreaParameters
	{

	}
}
