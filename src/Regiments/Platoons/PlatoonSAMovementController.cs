/*
 * Drives a platoon's mover along paths and, when no path is running, turns it toward the most
 * threatening visible enemy platoon. OnCustomSpawnInit must run first: it builds the mover from
 * the movement rig, hands it five speed modifiers and starts the ThreatUpdate coroutine that picks
 * facingTgtPlt roughly every half second. MoveTo asks the path controller for a path and passes it
 * to MoveAlongPath, which builds a PathRun. Update advances the mover and the PathRun, sets
 * movement statuses and switches to threat facing once the destination is reached. Static platoons
 * ignore move, rotate and stop commands and skip the mover update.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments.Navigation;
using meldefen.Regiments.Units.Rigging;
using UnityEngine;

namespace meldefen.Regiments.Platoons
{
	/// <summary>
	/// Реализует передвижение платунов по направляющим точкам.
	/// </summary>
	public class PlatoonSAMovementController : PlatoonBaseClass
	{
		#region АТРИБУТЫ КЛАССА
		public Quaternion lastMoveRot { get; protected set; }
		public bool isAutoThreatFacing { get; protected set; }

		/// <summary>
		/// Speed modifiers given to the mover at spawn; Update rewrites AffectSpeedMod every frame
		/// from GetAISpeedAffect.
		/// </summary>
		public SpeedMod AISpeedMod;
		public SpeedMod AffectSpeedMod;
		public SpeedMod ObstacleSpeedMod;
		public SpeedMod PinSpeedMod;
		public SpeedMod CoySpeedMod;

		public ReversibleStdMover mover { get; protected set; }
		public PathRun pathRun { get; protected set; }
		public ePathfindingMode pfMode { get; protected set; }
		
		/// <summary>
		/// A threat must rate above this before ThreatUpdate faces it.
		/// </summary>
		private const float minFaceRating = 5f;

		/// <summary>
		/// Cleared by fixed-rotation spawns, RotateTo and paths with a set rotation; set again by a
		/// hard Stop and by paths without one.
		/// </summary>
		private bool allowAutoThreatFacing = true;
		/// <summary>
		/// Copied from the mover at the top of every Update, static platoons included.
		/// </summary>
		public bool cachedMoverDone;
		public float cachedActualSpeed;
		
		private bool isRotateByHull;
		private PlatoonCore facingTgtPlt;
		private TargetEvaluator evaluator;
		#endregion
		
		#region ГЕНЕРАЛЬНЫЕ МЕТОДЫ
		public void OnCustomSpawnInit(Vector3 position, Quaternion rotation, bool fixRotation)
		{
			UnitMovementRig mr = parameters.unitParameters.movementRig;
			mover = mr.GetPltMover(parameters.unitParameters.unitArchetype);
			mover.Teleport(position, rotation);
			lastMoveRot = rotation;

			AISpeedMod = new SpeedMod(1);
			AffectSpeedMod = new SpeedMod(1);
			ObstacleSpeedMod = new SpeedMod(1);
			PinSpeedMod = new SpeedMod(1);
			CoySpeedMod = new SpeedMod(1);
			mover.AISpeedMod = AISpeedMod;
			mover.AffectSpeedMod = AffectSpeedMod;
			mover.ObstacleSpeedMod = ObstacleSpeedMod;
			mover.PinSpeedMod = PinSpeedMod;
			mover.CoySpeedMod = CoySpeedMod;
			
			mover.Init();

			// Hull-rotating units count as moving only while the mover is in its Moving state, and
			// ThreatUpdate faces their attack targets instead of scanning vision.
			isRotateByHull = parameters.unitParameters.visualRig is UnitLandMPSVisualRig lmps && lmps.isRotateByHull;
			allowAutoThreatFacing = !fixRotation;
			isAutoThreatFacing = allowAutoThreatFacing;
			StartCoroutine(ThreatUpdate());
		}
		
		protected override void PltRemovedHandler(PlatoonCore plt, PlatoonDeathEventData pded)
		{
			base.PltRemovedHandler(plt, pded);
			if (!IsEventApplicable(plt))
			{
				return;
			}
			
			mover.OnDestroy();
		}
		
		void Update()
		{
			cachedMoverDone = mover.IsDone;
			cachedActualSpeed = mover.actualSpeed;
			
			AffectSpeedMod.value = GetAISpeedAffect();
			
			if (platoon.parameters.isStatic) { return; }
			
			mover.OnUpdate();
			//ОБЯЗАТЕЛЬНО ДОЛЖЕН ОБНОВЛЯТЬСЯ ВДВОЙНЕ раньше движения, так как он 
			//выбирает, когда обновлять CurrentSpeed

			if (isRotateByHull && mover.state == StandardMover.eMoveState.Moving)
			{
				// Hull rotators report movement only in the Moving state; other units report it
				// whenever the mover is not done.
				status.movementStatus.Activate();
			}
			else if (!isRotateByHull && !mover.IsDone)
			{
				status.movementStatus.Activate();
			}

			if (mover.state == StandardMover.eMoveState.Moving)
			{
				status.nonRotMoveStatus.Activate();
			}
			// While a path runs, lastMoveRot follows the mover and threat facing is off;
			// afterwards IsAutoRotAllowed decides every frame whether to turn toward facingTgtPlt.
			if (!IsDestinationReached())
			{
				pathRun.OnUpdate();
				lastMoveRot = mover.rotation;
				isAutoThreatFacing = false;
			}
			else
			{
				isAutoThreatFacing = IsAutoRotAllowed();
				if (isAutoThreatFacing)
				{
					RotateToThreat();
				}
			}
		}

		public PathWalker MoveTo(Vector3 destination, MoveCommandParameters parameters = null)
		{
			if (platoon.parameters.isStatic) { return null; }
			// Helicopters and calls without parameters always use Direct pathfinding.
			pfMode = parameters == null || platoon.parameters.isHelicopter ? ePathfindingMode.Direct : parameters.pfMode;
			if (!path.TryGetPathTo(destination, out List<Vector3> newPath, pfMode))
			{
				Stop();
				return null;
			}

			return MoveAlongPath(newPath, parameters);
		}
		
		public void RotateTo(Quaternion rotation)
		{
			if (platoon.parameters.isStatic) { return; }
			// Stop runs first because a hard stop re-enables auto facing, which this method then
			// clears.
			Stop();
			allowAutoThreatFacing = false;
			var mt = MoverTarget.Empty;
			mt.rot = rotation;
			mover.SetMoverTarget(mt);
			lastMoveRot = rotation;
		}

		public void Teleport(Vector3 position, Quaternion rotation)
		{
			mover.Teleport(position, rotation);
			lastMoveRot = rotation;
		}

		public PathWalker MoveAlongPath(List<Vector3> pathLine, MoveCommandParameters parameters = null)
		{
			if (platoon.parameters.isStatic) { return null; }
			// A path needs a start and at least one further point; shorter ones stop the platoon.
			if (pathLine.Count < 2)
			{
				Stop();
				return null;
			}
			
			Quaternion facingRotation;
			if (parameters != null && parameters.isRotationSet)
			{
				facingRotation = parameters.rotation;
				allowAutoThreatFacing = false;
			}
			else
			{
				// Without a set rotation, the final facing points from the platoon's ground
				// position toward the last path point.
				facingRotation = WPUtils.LookRotation(pathLine.LastOrDefault() - positionXZ)._Y();
				allowAutoThreatFacing = true;
			}
			
			// Reverse is reset for each new path and enabled only on request, never for
			// helicopters.
			mover.SetUseReverse(false);
			if (parameters != null)
			{
				mover.SetUseReverse(!platoon.parameters.isHelicopter && parameters.isReverse);
			}

			// A fresh PathRun replaces the old one and is advanced once, so the mover gets its
			// first target at once.
			pathRun = new PathRun(mover, mover.brakingDistance, 20f);
			pathRun.SetPath(pathLine, facingRotation);
			pathRun.OnUpdate();
			return pathRun.walker;
		}

		public void Stop(bool hardStop = true)
		{
			if (platoon.parameters.isStatic) { return; }
			pfMode = ePathfindingMode.Direct;
			pathRun = null;
			mover.Stop();

			// A hard stop halts every unit immediately and re-enables auto facing; a soft stop
			// lets units end their movement and leaves the facing flag unchanged.
			if (hardStop)
			{
				allowAutoThreatFacing = true;
				platoon.units.ForEach(u => u.movement.HardStop());
			}
			else
			{
				platoon.units.ForEach(u => u.movement.EndMovement());
			}
		}

		public bool IsDestinationReached()
		{
			// True with no path, a finished path, or a static platoon.
			return pathRun is null || pathRun.isDone || platoon.parameters.isStatic;
		}
		#endregion FUNCTIONS
		
		#region СЕРВИСНЫЕ ФУНКЦИИ
		private void RotateToThreat()
		{
			if (NullChecks.IsNotNull(facingTgtPlt))
			{
				var correction = WPUtils.LookRotation(facingTgtPlt.GetPosition() - movement.positionXZ);
				mover.SetMoverTarget(new MoverTarget(rot: correction));
			}
		}
		
		private float GetAISpeedAffect()
		{
			float rawMod = modifiers.GetModifierValue(eModifierType.Speed);

			// Roach AI platoons outside Special mode get a speed floor: 0.65 on the active
			// player's side or when spotted, 1.25 otherwise; a modifier of 0.5 on a hidden enemy
			// becomes 1.25, then 1.3125 if it is a slave.
			if (platoon.hasRoachAI && platoon.mode.currentMode != ePltMode.Special)
			{
				if (platoon.side == GameQueries.activePlayer.side || platoon.IsSpotted())
					rawMod = Mathf.Max(rawMod, 0.65f);
				else
					rawMod = Mathf.Max(rawMod, 1.25f);
			}

			if (platoon.isSlave) { rawMod *= 1.05f; }

			return rawMod;
		}

		private bool IsAutoRotAllowed()
		{
			// Checked in order: retreating, supply and transport platoons never auto-rotate; hull
			// rotators always may; slaves outside trenches follow a leader that is auto facing;
			// the rest need the flag and no trench.
			if(mode.currentMode == ePltMode.Retreat)
			{
				return false;
			}

			if (platoon.parameters.isSupply || platoon.displayType is eDisplayType.MDTransport)
			{
				return false;
			}

			if (isRotateByHull) { return true; }

			//Замечено слэйвами буквально на автомате разворачиваем к тому же
			//что и лидер.
			if (platoon.isSlave && trench.state is eTrenchState.None && NullChecks.isNotNull(platoon.coyLeader)
			                    && platoon.coyLeader.movement.isAutoThreatFacing) { return true; }

			//Из окопов нельзя крутится просто так.
			return allowAutoThreatFacing && trench.state is eTrenchState.None;
		}
		
		private IEnumerator ThreatUpdate()
		{
			// The random offset makes the interval differ slightly from platoon to platoon.
			var wfs = new WaitForSeconds(.5f + Random.Range(-0.05f, 0.05f));
			evaluator = new TargetEvaluator();
			while (true)
			{
				bool hasCombatRots = !parameters.isSupply && parameters.displayType is not eDisplayType.MDTransport;
				if (isRotateByHull && hasCombatRots)
				{
					// Keeps the last platoon target in the records, or the previous one if none is
					// found.
					for (int iter = 0; iter < attack.targetRecordsCount; iter++)
					{
						if (attack.targetRecords[iter].target is not PlatoonCore p) { continue; }
						facingTgtPlt = p;
					}
				}
				else if (allowAutoThreatFacing && hasCombatRots)
				{
					var trs = vision.platoonSensor.reports;
					float bestTRate = 0;
					// Reset every pass, so when no visible platoon rates above minFaceRating there
					// is nothing to face.
					facingTgtPlt = null;
					//Находит наиболее угрожающую спотченную платоону и ориентируется на неё.
					foreach (var kvp in trs)
					{
						if(kvp.Value.visEnt.spottable.IsVisibleToPlr() && kvp.Value.visEnt.spottable is PlatoonCore p)
						{
							float tRate = evaluator.GetThreatRating(platoon, p);
							if (tRate > bestTRate
								&& tRate > minFaceRating) //Don't rotate towards harmless recons.
							{
								facingTgtPlt = p;
								bestTRate = tRate;
							}
						}
					}
				}
				
				yield return wfs;
			}
		}
		#endregion SERVICE
		
		#region УТИЛИТЫ

		protected void OnDrawGizmos()
		{
			mover.OnDrawGizmos();
			pathRun?.walker.DrawGizmos(Color.green);
			if(platoon.isCompany)
			{
				Visualizer.primitives(eVisType.Gizmo).Ray(position, lastMoveRot * UnityEngine.Vector3.forward * 30f, Color.red);
			}
			var white = new Color(.2f, .5f, 1);
			float order = 32;
			int fs = 12;

			GizmoText.DrawText($"AutoRot: {(isAutoThreatFacing ? "yes" : "no")}", position, white, order: order += 24, fontSize: fs);
		}
		
		#endregion UTILITIES
	}
}
