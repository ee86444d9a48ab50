/*
 * On a clean stage only, rolls each obstacle line of the given PA against its genChance. When a
 * line passes, obstacles are built along every one of its paths for the line's side.
 */
using System;
using UnityEngine;
using meldefen.Regiments.Commanders;

namespace meldefen.Regiments.GameModes
{
	public class WarfareObstacleManager : MonoBehaviour
	{
		public void Setup(WarfareInitNexus nexus, OpPA mpa)
		{
			if (!nexus.gmSetup.phaseSave.stageSave.isCleanStage)
				return;

			ObstacleParameters obstPars = nexus.parameters.obstacleParams;
			for (int i = 0; i < mpa.obstacleLines.Count; i++)
			{
				ObstacleLines lines = mpa.obstacleLines[i];
				// Random.value lies in 0 to 1, so a genChance of 0.3 skips the line whenever the
				// roll exceeds 0.3, about 70% of the time.
				if (UnityEngine.Random.value > lines.genChance)
					continue;

				for (int j = 0; j < lines.paths.Count; j++)
				{
					ObstacleMaker.MakeObstacles(lines.paths[j], lines.side, obstPars);
				}
			}
		}
	}
}
