/*
 * Empty marker component that MapPathNetwork requires, so Unity adds it with each network.
 */
using UnityEngine;

namespace meldefen.Mapping.Markup.MapPaths
{
	[ExecuteInEditMode]
	public class MapPathNetworkTools : MonoBehaviour
	{
		
		
	}
}
