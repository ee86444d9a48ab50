/*
 * Movement settings asset for a unit, holding speed, turn and acceleration values. It also acts as
 * a factory keyed by archetype: it adds the matching movement controller component to the unit,
 * stores it in the nexus, queues it for linking, and builds the matching ReversibleStdMover, which
 * receives this rig.
 */
using meldefen.Regiments.Units.Rigging;
using UnityEngine;
using meldefen.Regiments.Units;
using System.Collections.Generic;

namespace meldefen.Regiments.Units.Rigging
{
	[CreateAssetMenu(menuName = "Rigs/UnitMovementRig")]
	public class UnitMovementRig : ScriptableObject
	{
		/// <summary>
		/// Converts km/h to m/s and applies the global speed modifier, e.g. 80 * 1000 / 3600 ≈ 22.2
		/// m/s when the modifier is 1.
		/// </summary>
		public float maxSpeed { get { return maxSpeedKmH * 1000f / 3600f * GLOBALOVERRIDES.SPEED_MOD; } }
		private string maxSpeedMSstr { get { return "MaxSpeed: " + maxSpeed.ToString() + " m/s"; } }
		public float maxSpeedKmH = 80f;

		public float turnRate = 8f;
		public float accelRate = 10f;
		public float decelRate = 20f;

		/// <summary>
		/// An archetype not listed here adds nothing and leaves nexus.movement and componentsToLink
		/// unchanged, whereas GetPltMover throws for one.
		/// </summary>
		public void AddRigsComponents(UnitCore unitCore, UnitConstructor.UnitNexus nexus, ref List<UnitBaseClass> componentsToLink, UnitParameters.eUnitArchetype archetype)
		{
			switch (archetype)
			{
				case UnitParameters.eUnitArchetype.Land:
					var unitMovementCtrLand = unitCore.gameObject.AddComponent<UnitLandMovementController>();
					nexus.movement = unitMovementCtrLand;
					componentsToLink.Add(unitMovementCtrLand);
					break;
				case UnitParameters.eUnitArchetype.Squad:
					var unitMovementCtrSquad = unitCore.gameObject.AddComponent<UnitSquadMovementController>();
					nexus.movement = unitMovementCtrSquad;
					componentsToLink.Add(unitMovementCtrSquad);
					break;
				case UnitParameters.eUnitArchetype.Static:
					var unitMovementCtrStatic = unitCore.gameObject.AddComponent<UnitStaticMovementController>();
					nexus.movement = unitMovementCtrStatic;
					componentsToLink.Add(unitMovementCtrStatic);
					break;
				case UnitParameters.eUnitArchetype.Helo:
					var unitMovementHelo = unitCore.gameObject.AddComponent<UnitHeloMovementController>();
					nexus.movement = unitMovementHelo;
					componentsToLink.Add(unitMovementHelo);
					break;
			}
		}
		public ReversibleStdMover GetPltMover(UnitParameters.eUnitArchetype archetype)
		{
			switch(archetype)
			{
				case UnitParameters.eUnitArchetype.Land:
					// Land and Static share the vehicle mover; only the controller component added
					// for them differs.
					return new VehicleMover(this);
				case UnitParameters.eUnitArchetype.Squad:
					return new SquadMover(this);
				case UnitParameters.eUnitArchetype.Static:
					return new VehicleMover(this);
				case UnitParameters.eUnitArchetype.Helo:
					return new HeloMover(this);
			}
			throw new UnityException("Unhandled archetype");
		}
	}
}
