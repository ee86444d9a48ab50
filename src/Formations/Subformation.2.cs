/*
 * A formation that creates one Anchor per slot in Init and offsets each slot position by a random
 * horizontal noise vector. Units claim the first free anchor and release it later. Each frame the
 * claimed anchors are renumbered 0, 1, 2… in list order into formationIndex. Anchors adopt that
 * number only in march mode, so while marching occupied slots pack toward the front, and in combat
 * they hold their places. Center of mass, max slack and occupied positions count claimed anchors
 * only.
 */
using meldefen.Regiments;
using meldefen.Regiments.Platoons;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen.Formations
{
	public class Subformation : BaseFormation
	{
		public List<Anchor> anchors;
		private Vector3[] noise;
		public float noiseAmplitude;
		public int count => anchors.Count;

		public override void Init(int capacity)
		{
			base.Init(capacity);
			anchors = new List<Anchor>();
			// noise is sized to capacity, so positionAt needs an index below capacity.
			noise = new Vector3[capacity];

			for (int ii = 0; ii < capacity; ii++)
				SpawnAnchor();

			StartCoroutine(NoisePosition());
		}
		public override Vector3 positionAt(int index)
		{
			// The slot's base position plus its current noise offset.
			return base.positionAt(index) + noise[index];
		}

		private void SpawnAnchor()
		{
			if (count >= capacity)
				throw new Exception("Trying to spawn an anchor on subformation that has full capacity!");

			// count is the list size before adding, so anchors get indexes 0 to capacity-1 in
			// spawn order.
			var anchor = Anchor.MakeAnchor(this, count);
			anchors.Add(anchor);
		}

		public override Vector3 centerOfMass
		{
			get
			{
				var centerOfMass = Vector3.zero;
				var divisor = 0;

				for (int ii = 0; ii < anchors.Count; ii++)
				{
					if (!anchors[ii].IsFree())
					{
						// Averages the positions of the linked units, not of the anchors.
						centerOfMass += anchors[ii].linkable.position;
						divisor++;
					}
				}

				// With no claimed anchors this divides a zero vector by 0, giving NaN components.
				return centerOfMass / divisor;
			}
		}

		public override float maxSlack
		{
			get
			{
				var maxDistFromAnchor = 0f;

				// The largest slack among claimed anchors, or 0 when none is claimed.
				anchors.FindAll(a => !a.IsFree()).ForEach(a =>
				{
					if (maxDistFromAnchor < a.GetDistFromUnitToAnchor())
						maxDistFromAnchor = a.GetDistFromUnitToAnchor();
				});

				return maxDistFromAnchor;
			}
		}

		protected override void Update()
		{
			base.Update();

			var assignedCount = 0;

			// For example, with four anchors and the second free, anchors 0, 2 and 3 get
			// formationIndex 0, 1 and 2. The free anchor keeps its old number.
			for (int ii = 0; ii < anchors.Count; ii++)
				if (!anchors[ii].IsFree())
				{
					anchors[ii].formationIndex = assignedCount;
					assignedCount++;
				}
		}

		public override void MarchMode()
		{
			base.MarchMode();

			anchors.ForEach(a =>
			{
				a.allowIndexUpdate = true;
			});
		}

		public override void CombatMode()
		{
			base.CombatMode();

			anchors.ForEach(a =>
			{
				a.allowIndexUpdate = false;
			});
		}

		public override List<Vector3> GetOccupiedPositions()
		{
			return anchors.FindAll(a => !a.IsFree()).Select(a => a.position).ToList();
		}

		public override bool IsFull()
		{
			return !anchors.Exists(a => a.IsFree());
		}
		public override bool IsEmpty()
		{
			return anchors.All(a => a.IsFree());
		}

		protected override void OnDrawGizmos()
		{
			for (int ii = 0; ii < capacity; ii++)
			{
				Visualizer.primitives(eVisType.Gizmo).Point(positionAt(ii), Color.yellow, 2f);
			}
		}

		public override Anchor ClaimAnchor(IAnchorLinkable unit)
		{
			// Takes the first free anchor in spawn order and throws when every anchor is claimed.
			var anchor = anchors.Find(a => a.IsFree());

			if (anchor == null)
				throw new Exception("No free anchors on subformation!");

			anchor.Claim(unit);

			return anchor;
		}
		public override void ReleaseAnchor(Anchor anchor)
		{
			// Anchors that are not in this formation's list are ignored.
			var foundAnchor = anchors.Find(a => a == anchor);

			if (foundAnchor != null)
				foundAnchor.Free();
		}

		private IEnumerator NoisePosition()
		{
			var prevPosition = Vector3.zero;

			while (true)
			{
				for (int ii = 0; ii < capacity; ii++)
				{
					// A slot's noise is re-rolled only if the transform tr moved at least
					// noiseAmplitude since the previous check. The offset range scales by width:
					// noiseAmplitude 0.1 with width 20 gives offsets within ±2 on X and Z.
					if (Vector3.Distance(prevPosition, tr.position) >= noiseAmplitude)
					{
						var amplitude = noiseAmplitude * width;
						var noiseX = UnityEngine.Random.Range(-amplitude, amplitude);
						var noiseZ = UnityEngine.Random.Range(-amplitude, amplitude);
						noise[ii] = new Vector3(noiseX, 0f, noiseZ);
					}

					prevPosition = tr.position;

					// Slots are visited one at a time with a 1–2 s scaled-time wait between them,
					// so a full pass takes capacity times that.
					yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 2f));
				}
			}
		}
	}
}
