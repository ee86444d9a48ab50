/*
 * Holds one graph edge between two distinct gameplay zones; Init throws an ArgumentException when
 * both ends are the same zone.
 */
using System;
using UnityEngine;

namespace meldefen.Regiments.Zones
{
	[Serializable]
	public class ZoneLinkController : MonoBehaviour
	{
		public GraphEdge<GameplayZoneBase> connection;

		public void Init(GameplayZoneBase nA, GameplayZoneBase nB)
		{
			if (nA == nB)
			{
				throw new ArgumentException("Link Exception: Self-connection");
			}

			connection = new GraphEdge<GameplayZoneBase>(nA, nB);
		}
	}
}
