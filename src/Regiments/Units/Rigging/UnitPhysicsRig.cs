/*
 * Physics settings asset holding hull and turret masses and sizes. It picks a baker by unit
 * archetype and bakes onto the given template; Land and Static share the same baker.
 */
using meldefen.Regiments.Units.Rigging;
using UnityEngine;

namespace meldefen.Regiments.Units.Rigging
{
	[CreateAssetMenu(menuName = "Rigs/UnitPhysicsRig")]
	public class UnitPhysicsRig : ScriptableObject
	{
		public float hullWeight = 46000f;
		public Vector3 hullSize = new Vector3(6f, 3f, 6f);
		public float turretWeigth = 10000f;
		public Vector3 turretSize = new Vector3(2f, 1f, 2f);

		public void AddRigsComponents(GameObject template, UnitParameters.eUnitArchetype archetype)
		{
			switch (archetype)
			{
				case UnitParameters.eUnitArchetype.Land:
					new PhysicsBaker(template, this).Bake();
					return;
				case UnitParameters.eUnitArchetype.Squad:
					new SquadPhysicsBaker(template, this).Bake();
					return;
				case UnitParameters.eUnitArchetype.Static:
					new PhysicsBaker(template, this).Bake();
					return;
				// Unlisted archetypes fall through without baking anything.
				case UnitParameters.eUnitArchetype.Helo:
					new HeloPhysicsBaker(template, this).Bake();
					return;
			}
		}
	}
}
