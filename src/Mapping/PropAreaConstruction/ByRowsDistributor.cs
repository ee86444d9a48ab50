/*
 * Fills shapes with regular rows. For each shape it lays a rotated grid built from rowStep,
 * distBetweenRows and offsetOddLines, keeps the grid nodes that fall inside the shape, and places
 * one randomly chosen distributable at every kept node. The single-shape constructor wraps its
 * arguments in one-element lists and delegates.
 */
using System.Collections.Generic;
using meldefen.Math3d ;
using UnityEngine;

namespace meldefen.Mapping.PropAreaConstruction
{
	public class ByRowsDistributor : DistributorBase, IDistributor
	{
		protected float rowStep;
		protected float distBetweenRows;
		protected bool offsetOddLines;

		protected List<MShape> shapes;

		protected Quaternion rotation;

		public ByRowsDistributor(
			MShape shape, 
			IDistributable distribParameter, 
			float rowStep, 
			float distBetweenRows, 
			Quaternion rotation,
			bool offsetOddLines = false, 
			IValidator validator = null)
		: this (shape.AsList(), distribParameter.AsList(),
		        rowStep, distBetweenRows, rotation,
		        offsetOddLines, validator) { }

		public ByRowsDistributor(
			List<MShape> shapes, 
			List<IDistributable> distribParameter, 
			float rowStep, 
			float distBetweenRows,
			Quaternion rotation,
			bool offsetOddLines = false, 
			IValidator validator = null)
		{
			this.validator = validator;
			distributables = distribParameter;
			
			this.rowStep = rowStep;
			this.distBetweenRows = distBetweenRows;
			this.shapes = shapes;
			this.offsetOddLines = offsetOddLines;
			this.rotation = rotation;
		}

		public List<DistributorResult> Distribute()
		{
			InitResultsList();

			foreach (MShape s in shapes)
			{
				DistributeAlongShape(s);
			}

			return distribResults;
		}

		protected void DistributeAlongShape(MShape mShape)
		{
			//for now logic for single object type
			IDistributable recipient = GetRandomObject();
			
			var broaderBounds = mShape.bounds; 
			// Setting Bounds.size keeps the centre, so the grid spans twice the shape's extent on
			// each axis; nodes outside the shape are removed by the KeepIn filter below.
			broaderBounds.size *= 2;
			
			RotatedRegularGrid grid = new RotatedRegularGrid(broaderBounds, this.rotation, rowStep, distBetweenRows, offsetOddLines);
			
			List<Vector3> nodes = grid.GetNodesFlat();

			List<Vector3> filtNodes =  Filter.FilterPoints(nodes, mShape, Filter.eFiltrationType.KeepIn);
			
			foreach (Vector3 p in filtNodes)
			{
				// The constructor's rotation is used only for the grid; each object gets its own
				// rotation from GetRotation and the recipient's distribSize as scale.
				AddTRS(recipient, Matrix4x4.TRS(p, GetRotation(), recipient.distribSize));
			}
		}
	}
}
