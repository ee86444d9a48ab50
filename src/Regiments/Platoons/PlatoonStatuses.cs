/*
 * Holds a platoon's timed statuses and a list of recent attacks on it, which other platoon
 * components read and activate. Awake creates each status with its timeout. Update ages every
 * attack record and drops those no longer relevant, and ParseAttackRecord adds a record for each
 * hit that converts into one.
 */
using System.Collections.Generic;
using meldefen.Regiments.Platoons.Status;
using meldefen.Regiments.Projectiles;
using UnityEngine;

namespace meldefen.Regiments.Platoons
{
	public class PlatoonStatuses : PlatoonBaseClass
	{
		#region ПЕРЕМЕННЫЕ
		public PltStatus movementStatus { get; protected set; }
		public PltStatus nonRotMoveStatus { get; protected set; }
		public PltStatus attackingStatus { get; protected set; }
		public PltStatus spottedStatus { get; protected set; }
		/// <summary>
		/// In combat means attacking or under direct fire; under fire means direct or indirect
		/// fire, whether or not the platoon is attacking.
		/// </summary>
		public bool IsInCombat => (attackingStatus.isActive || underFireStatus.isActive);
		public bool IsUnderFire => (underIndirectFireStatus.isActive || underFireStatus.isActive);
		
		public PltValueStatus noiseStatus { get; protected set; }
		public PltValueStatus underFireStatus { get; protected set; }
		public PltValueStatus underIndirectFireStatus { get; protected set; }
		public PltIDStatus identifiedStatus { get; protected set; }
		
		public List<PltAttackedRecord> attackedRecords { get; protected set; }
		#endregion
		
		#region ТАЙМАУТЫ СТАТУСОВ
		/// <summary>
		/// Each status receives one of these as its timeout in Awake; both movement statuses share
		/// moveTimeOut and both fire statuses share underFireTimeOut.
		/// </summary>
		public const float moveTimeOut = 0.5f;
		public const float attackTimeOut = 5f;
		public const float underFireTimeOut = 8.5f;
		public const float spottedTimeOut = 3f;
		public const float identTimeOut = 10f;
		#endregion
		
		/// <summary>
		/// Создает все статусы.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();

			movementStatus = new PltStatus(moveTimeOut);
			nonRotMoveStatus = new PltStatus(moveTimeOut);
			attackingStatus = new PltStatus(attackTimeOut);
			spottedStatus = new PltStatus(spottedTimeOut);
			identifiedStatus = new PltIDStatus(identTimeOut);
			// Only an initial capacity; records stay until they stop being relevant.
			attackedRecords = new List<PltAttackedRecord>(100);

			// Noise uses a cumulative value status built from 20 and false instead of one of the
			// timeouts above.
			noiseStatus = new PltCumulativeValueStatus(20, false);
			underFireStatus = new PltValueStatus(underFireTimeOut);
			underIndirectFireStatus = new PltValueStatus(underFireTimeOut);
		}
		
		private void Update()
		{
			// Records are aged first and pruned in the same frame.
			attackedRecords.ForEach(r => r.timeSinceAttack += Time.deltaTime);
			attackedRecords.RemoveAll(r => !r.isRelevant);
		}
		
		/// <summary>
		/// Преобразует данные о попадании в запись об атаке по платуну.
		/// Записи хранятся, пока остаются актуальными.
		/// </summary>
		public void ParseAttackRecord(ProjectileAssignment assignment, DirectHitData hitData, float damage)
		{
			var rec = PltAttackedRecord.ParseDamageData(assignment, hitData, damage);
			// Hits that do not convert into a record are dropped.
			if (rec != null) { attackedRecords.Add(rec); }
		}
		
		private void OnDestroy()
		{
			movementStatus.OnDestroy();
			nonRotMoveStatus.OnDestroy();
			attackingStatus.OnDestroy();
			spottedStatus.OnDestroy();
			identifiedStatus.OnDestroy();
		}

		private void OnDrawGizmos()
		{
			// Starts at -15 and adds 15 before each label, so the labels stack at orders 0, 15, 30
			// and onward.
			float fo = -15;
			float fd = Mathf.Abs(fo);
			int fs = 14;
			var white = new Color(.4f, .4f, 1);
			GizmoText.DrawText($"Move: {movementStatus.isActive}", positionXZ, white, order: fo+=fd, fontSize: fs);
			GizmoText.DrawText($"Atk: {attackingStatus.isActive}", positionXZ, white, order: fo+=fd, fontSize: fs);
			GizmoText.DrawText($"Fire: {underFireStatus.isActive}", positionXZ, white, order: fo+=fd, fontSize: fs);
			GizmoText.DrawText($"Indir: {underIndirectFireStatus.combinedValue}", positionXZ, white, order: fo+=fd, fontSize: fs);
			GizmoText.DrawText($"Spot: {spottedStatus.isActive}", positionXZ, white, order: fo+=fd, fontSize: fs);
			GizmoText.DrawText($"ID: {identifiedStatus.ident}", positionXZ, white, order: fo+=fd, fontSize: fs);
			GizmoText.DrawText($"Noise: {noiseStatus.combinedValue}", positionXZ, white, order: fo+=fd, fontSize: fs);
		}
	}
}
