/*
 * Each frame, while the artillery attack action has context and the cursor is over the play field,
 * it draws a set of visuals for the selected artillery: an arced targeting line from each piece to
 * the cursor, plus its max and min range rings, then one dispersion circle and a target marker at
 * the cursor. Otherwise it hides all of these and the tooltip. The three lazy line lists are
 * resized to the artillery count before drawing, so index i in each list and in paths belongs to
 * the i-th platoon. Start builds the pools and Update relies on them, and Awake publishes arcCurve
 * for the static GetArcPath.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using meldefen.Regiments.UserActions;
using meldefen.Math3d;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.GUI.Tooltips;

namespace meldefen.Regiments.GUI.WorldGUI
{
	public class ArtilleryAttackUserActionVisuals : MonoBehaviour
	{
		[Header("Max range line")]
		public Material maxRangeMat;
		public Color maxRangeLandColor;

		public float maxRangeWidth = 4.0f;
		private HelperLineLazyList maxRangeLines;
		private HelperLineSetup maxRangeLineSetup;

		[Header("Min range line")]
		public Material minRangeMat;
		public Color minRangeLandColor;

		public float minRangeWidth = 4.0f;
		private HelperLineLazyList minRangeLines;
		private HelperLineSetup minRangeLineSetup;

		[Header("Targeting line")]
		public Material lineMaterial;
		public Color validColor;
		public Color invalidColor;

		public float lineWidth = 5.0f;
		public AnimationCurve arcCurve;
		/// <summary>
		/// Static copy of arcCurve, set in Awake so the static GetArcPath can evaluate it without
		/// an instance; it stays null until some instance has woken.
		/// </summary>
		public static AnimationCurve arcCurve_Ext;
		/// <summary>
		/// Points per arc; lerp steps run 0, 1/19, …, 19/19, so both endpoints are included.
		/// </summary>
		public const int arcStepCount = 20;

		[Header("Dispersion line")]
		public Material dispersionMat;
		public Color dispersionColor;
		public float dispersionLineWidth = 4.0f;

		private HelperLineLazyList targetLines;
		private HelperLineSetup targetLineSetup;

		public Sprite targetSprite;
		public Color targetColor;
		[Header("Target")]
		public float targetRadius = 20.0f;
		private HelperPoint targetPoint;

		private HelperLine dispersionLine;

		/// <summary>
		/// Reusable point lists, one per artillery index, grown on demand by GetPath so arcs are
		/// not reallocated each frame.
		/// </summary>
		private List<List<Vector3>> paths;
		/// <summary>
		/// Unit circle of 120 points around the origin, rescaled and moved to the cursor each frame
		/// by Construct.UpdateCircleXZ.
		/// </summary>
		private Vector3[] dispersionLinePath;

		IEnumerable<PlatoonCore> artilleryInGroup
		{
			get
			{
				// Re-evaluated on every access: non-null platoons of the active player's selection
				// that are flagged as artillery.
				return GameQueries.activePlayer.selection.list.Where((plt) => NullChecks.IsNotNull(plt) && plt.parameters.isArtillery);
			}
		}

		void Awake()
		{
			arcCurve_Ext = arcCurve;
		}

		void Start()
		{
			maxRangeLineSetup = new HelperLineSetup(maxRangeWidth, maxRangeMat, maxRangeLandColor);
			minRangeLineSetup = new HelperLineSetup(minRangeWidth, minRangeMat, minRangeLandColor);
			targetLineSetup = new HelperLineSetup(lineWidth, lineMaterial, validColor);

			maxRangeLines = new HelperLineLazyList(5, maxRangeLineSetup);
			minRangeLines = new HelperLineLazyList(5, minRangeLineSetup);
			targetLines = new HelperLineLazyList(5, targetLineSetup);

			targetPoint = HelperPointArrayManager.active.GetPoint(targetRadius, targetSprite, targetColor);
			dispersionLine = HelperLineManager.active.GetLine(dispersionLineWidth, dispersionMat, dispersionColor);
			// Matches the 120 points of dispersionLinePath.
			dispersionLine.lineR.positionCount = 120;
			dispersionLinePath = Construct.MakeCircleXZArray(Vector3.zero, 1.0f, 120);

			paths = new List<List<Vector3>>();
		}

		void Update()
		{
			if (ArtilleryAttackUserAction.instance.hasContext && CursorData.active.isInPlayField)
			{
				// Gather artillery pieces
				var artyPlts = artilleryInGroup.ToList();

				if (artyPlts.Count > 0)
				{
					// Must run before the draw calls, which index lines[i] for every platoon in
					// the list.
					UpdateCachedLinesCount(artyPlts.Count);

					// Calculate and draw paths
					DrawAttackLines(artyPlts);

					// Display ranges and order
					DisplayRanges(artyPlts);

					// Display dispersion
					DrawDispersionLine(artyPlts);

					// Display target
					targetPoint.Draw(CursorData.active.terrainPosition);
				}
			}
			else // Hide all when inactive
			{
				maxRangeLines.HideAll();
				minRangeLines.HideAll();
				targetLines.HideAll();
				targetPoint.Hide();
				dispersionLine.Hide();
				ArtyInfoTooltip.instance.Hide();
			}
		}

		private void DrawDispersionLine(List<PlatoonCore> artyPlts)
		{
			if (artyPlts.Count == 0)
			{
				return;
			}

			// One circle for the whole group, sized by the largest max dispersion times the fake
			// target's modifier; e.g. max 30 with modifier 1.5 gives radius 45.
			float maxDispersion = artyPlts.Max(p => p.weaponQueries.GetMaximumDispersion());
			float dispersionModifier = ArtilleryAttackUserAction.instance.fakeTarget.dispersionModifier;
			maxDispersion *= dispersionModifier;

			// UI element
			ArtyInfoTooltip.instance.Show(dispersionModifier > 1.0f);

			// world basics
			Construct.UpdateCircleXZ(dispersionLinePath, CursorData.active.terrainPosition, maxDispersion);
			dispersionLine.Draw(dispersionLinePath);
		}

		// Draws paths between artylleryPositions and target
		private void DrawAttackLines(List<PlatoonCore> artyPlts)
		{
			for (int i = 0; i < artyPlts.Count; i++)
			{
				var plt = artyPlts[i];

				HelperLine line = targetLines.lines[i];

				// Each line is tinted by whether that platoon's weapons are usable against the
				// fake target at the cursor.
				var isValid = plt.weaponQueries.IsUsableVsTarget(ArtilleryAttackUserAction.instance.fakeTarget);

				Color col = isValid ? validColor : invalidColor;

				line.lineR.startColor = col;
				line.lineR.endColor = col;

				var path = GetPath(artyPlts[i].GetPosition(), CursorData.active.terrainPosition, i);

				line.Draw(path, false);
			}
		}

		private List<Vector3> GetPath(Vector3 from, Vector3 to, int ii)
		{
			// Grows the cache until index ii exists; existing lists are reused.
			while (paths.Count <= ii)
			{
				paths.Add(new List<Vector3>(arcStepCount));
			}

			var path = paths[ii];
			GetArcPath(from, to, ref path);

			return path;
		}

		public static void GetArcPath(Vector3 from, Vector3 to, ref List<Vector3> path)
		{
			// Cleared first so the reused list ends with exactly arcStepCount points.
			path.Clear();
			for (int i = 0; i < arcStepCount; i++)
			{
				float lerpValue = ((float)i) / (arcStepCount - 1);
				// Straight from-to interpolation lifted by the curve value times 100; e.g. i = 10
				// gives lerp 10/19 ≈ 0.526 and height 100 × curve(0.526).
				Vector3 pos = Vector3.Lerp(from, to, lerpValue) + Vector3.up * arcCurve_Ext.Evaluate(lerpValue) * 100 * 1;
				path.Add(pos);
			}
		}

		private void DisplayRanges(List<PlatoonCore> artyPlts)
		{
			for (int i = 0; i < artyPlts.Count; i++)
			{
				var maxRange = artyPlts[i].weaponQueries.GetViableMaximumRange(eTargetType.ArtyTarget);
				DrawCircle(artyPlts[i], maxRangeLines.lines[i], maxRange);
			}

			// Guns with a positive minimum range get an inner ring on the matching pooled line.
			for (int i = 0; i < artyPlts.Count; i++)
			{
				var minRange = artyPlts[i].weaponQueries.GetViableMinimumRange(eTargetType.ArtyTarget);
				// Guns with no minimum range get no inner ring; their pooled line is hidden.
				if(minRange <= 0)
				{
					minRangeLines.lines[i].Hide();
					continue;
				}

				DrawCircle(artyPlts[i], minRangeLines.lines[i], minRange);
			}
		}

		private void DrawCircle(PlatoonCore platoon, HelperLine line, float radius)
		{
			// 60-point circle around the platoon's XZ position.
			List<Vector3> path = Construct.MakeCircleXZ(platoon.positionXZ, radius, 60);

			line.Draw(path);
		}

		private void UpdateCachedLinesCount(int count)
		{
			maxRangeLines.UpdateCount(count);
			minRangeLines.UpdateCount(count);
			targetLines.UpdateCount(count);
		}
	}
}
