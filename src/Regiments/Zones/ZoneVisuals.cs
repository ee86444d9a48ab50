/*
 * Draws the zone border as a closed LineRenderer on a child object and redraws it whenever the
 * shape queries rebuild their paths. Init must run before the show, hide and material calls,
 * because they use the line it creates.
 */
using meldefen.Regiments.GUI.WorldGUI;
using UnityEngine;

namespace meldefen.Regiments.Zones
{
	public class ZoneVisuals : ZoneInfrastructureBase
	{
		public float lineWidth = 6f;
		public LineRenderer line { get; protected set; }

		#region Initialization

		public virtual void Init()
		{
			queries.LocalPathChanged += RecacheLines;

			line = CreateLine(MapZoneFactory.active.borderMaterial, GLOBALS.LAYER_WORLDSPACE_GUI_BIT_OFFSET, lineWidth, true);

			RecacheLines();
		}

		#endregion

		#region Visuals

		public void HideLines()
		{
			// The line is hidden by setting its width to zero rather than by disabling the
			// renderer; ShowLines restores lineWidth.
			line.startWidth = 0;
			line.endWidth = 0;
		}

		public void ShowLines()
		{
			line.startWidth = lineWidth;
			line.endWidth = lineWidth;
		}

		public void SetMaterial(Material mat)
		{
			line.enabled = true;
			line.material = mat;
		}

		protected void RecacheLines()
		{
			UpdateLine(queries.pathWorld);
		}

		protected void UpdateLine(System.Collections.Generic.List<Vector3> pathWorld)
		{
			Vector3[] pathVector = pathWorld.ToArray();
			for (int i = 0; i < pathVector.Length; i++)
			{
				// Each point is moved by MapHeightQueries.GetCoarseAlignedPosition before drawing,
				// so the line is placed against the map heights.
				pathVector[i] = MapHeightQueries.GetCoarseAlignedPosition(pathVector[i], true);
			}

			line.positionCount = pathVector.Length;
			line.SetPositions(pathVector);
		}

		protected virtual LineRenderer CreateLine(Material mat, int layer, float width, bool addFadeOut)
		{
			var go = new GameObject("ZoneVisualLine");
			go.transform.position = transform.position;
			go.transform.rotation = transform.rotation;
			go.transform.parent = transform;

			LineRenderer lineRenderer = go.AddComponent<LineRenderer>();
			lineRenderer.startWidth = width;
			lineRenderer.endWidth = width;
			lineRenderer.material = mat;
			// The owner's colour is read only here, when the line is created.
			lineRenderer.startColor = allegiance.allegianceColor;
			lineRenderer.endColor = allegiance.allegianceColor;
			lineRenderer.enabled = true;
			lineRenderer.textureMode = LineTextureMode.Tile;
			lineRenderer.alignment = LineAlignment.View;
			// Loop closes the outline back to its first point.
			lineRenderer.loop = true;
			lineRenderer.useWorldSpace = true;
			lineRenderer.numCornerVertices = 6;

			lineRenderer.gameObject.layer = layer;

			if (addFadeOut)
			{
				var lgo = go.AddComponent<LineFadeOut>();
				lgo.enabled = true;
				// These values go to LineFadeOut: alpha from 0 to 1 across distances of 100 to
				// 800.
				lgo.alphaRange = new FloatRange(0f, 1f);
				lgo.distRange = new FloatRange(100f, 800f);
			}

			return lineRenderer;
		}

		#endregion
	}
}
