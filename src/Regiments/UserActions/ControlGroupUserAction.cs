/*
 * Keeps ten control groups, one per digit key 0–9, and turns digit presses into forming, selecting
 * or camera-focusing a group. Each ControlGroup reports additions and removals through callbacks
 * that are re-raised as this class's public events. Before a platoon is put into a group it is
 * removed from every group, so a platoon sits in at most one group. A persistent real-time timer
 * and the last pressed digit together detect double presses; both the timer and the groups are
 * torn down when the scene unloads.
 */
using System;
using System.Collections.Generic;
using meldefen.Math3d;
using meldefen.Regiments.Cameras;
using meldefen.Regiments.Platoons;
using UnityEngine;

namespace meldefen.Regiments.UserActions
{
	public class ControlGroupUserAction : UserAction
	{
		public static ControlGroupUserAction active
		{
			get
			{
				return ControlGroupUserAction.ia.instance;
			}
		}

		protected override void Awake()
		{
			base.Awake();
			this.controlGroups = new ControlGroup[10];
			for (int i = 0; i < 10; i++)
			{
				this.controlGroups[i] = new ControlGroup(i, new Action<PlatoonCore, int>(this.OnPlatoonAdded), new Action<PlatoonCore>(this.OnPlatoonRemoved));
			}
			// ForceFinish leaves the timer done from the start, so the very first digit press
			// cannot count as a double press.
			this.doublePressTimer = TimerManager.active.GetRTPersistentTimer(0.3f, "controlgroup");
			this.doublePressTimer.ForceFinish();
		}

		private void OnPlatoonAdded(PlatoonCore plt, int id)
		{
			// Copying the event to a local before the null check keeps the checked and invoked
			// delegate the same; with no subscribers nothing happens.
			Action<PlatoonCore, int> platoonAddedEvent = this.PlatoonAddedEvent;
			if (platoonAddedEvent == null)
			{
				return;
			}
			platoonAddedEvent(plt, id);
		}

		private void OnPlatoonRemoved(PlatoonCore plt)
		{
			Action<PlatoonCore> platoonRemovedEvent = this.PlatoonRemovedEvent;
			if (platoonRemovedEvent == null)
			{
				return;
			}
			platoonRemovedEvent(plt);
		}

		protected override void OnSceneUnloading()
		{
			base.OnSceneUnloading();
			for (int i = 0; i < this.controlGroups.Length; i++)
			{
				this.controlGroups[i].OnDestroy();
			}
			TimerManager.active.RemovePersistentTimer(this.doublePressTimer);
		}

		/// <summary>
		/// Modifier held forms a group from the selection; a second press of the same digit inside
		/// the 0.3 s timer focuses the camera; otherwise the group is selected and the timer restarts.
		/// </summary>
		protected override void SceneUpdate()
		{
			base.SceneUpdate();
			if (!this.EnterCondition())
			{
				return;
			}
			int groupId;
			if (this.TryGetNumerical(out groupId))
			{
				// In the editor the Alt modifier forms groups, in builds the Control modifier.
				if (KeyCodeExtensions.IsHeld(WPUtils.isEditor ? SettingsManager.active.controlsSettings.Keys_AltMod : SettingsManager.active.controlsSettings.Keys_ControlMod))
				{
					this.FormGroup(groupId, player.selection.list);
					return;
				}
				// Example: press 3, then 3 again within 0.3 s and the second press focuses the
				// camera. Focusing leaves the timer and lastPressedGroup unchanged, so a third 3
				// before that same timer expires focuses again.
				if (!this.doublePressTimer.isDone && groupId == this.lastPressedGroup)
				{
					this.FocusGroup(groupId);
					return;
				}
				this.SelectGroup(groupId);
				this.lastPressedGroup = groupId;
				this.doublePressTimer.Start();
			}
		}

		/// <summary>
		/// Scans groups from 0 upward and returns the first index containing the platoon, or -1 and
		/// false when none does.
		/// </summary>
		public bool TryGetID(PlatoonCore plt, out int id)
		{
			for (int i = 0; i < 10; i++)
			{
				if (this.controlGroups[i].platoons.Contains(plt))
				{
					id = i;
					return true;
				}
			}
			id = -1;
			return false;
		}

		public void AddPlatoonToGroup(int id, PlatoonCore platoon)
		{
			this.CleanReferences(platoon);
			this.controlGroups[id].Add(platoon);
		}

		private void FormGroup(int id, List<PlatoonCore> platoons)
		{
			for (int i = 0; i < platoons.Count; i++)
			{
				this.CleanReferences(platoons[i]);
			}
			this.controlGroups[id].ReplaceGroup(platoons);
		}

		private void CleanReferences(PlatoonCore plt)
		{
			if (NullChecks.IsNull(plt))
			{
				return;
			}
			for (int i = 0; i < this.controlGroups.Length; i++)
			{
				// RemoveAll clears every matching entry, so a duplicate of the platoon within one
				// group is removed too.
				this.controlGroups[i].platoons.RemoveAll((PlatoonCore p) => p == plt);
			}
		}

		private void SelectGroup(int id)
		{
			if (this.controlGroups[id].platoons.Count <= 0)
			{
				return;
			}
			bool additive = KeyCodeExtensions.IsHeld(SettingsManager.active.controlsSettings.Keys_ShiftMod);
			player.selection.AddRange(this.controlGroups[id].platoons, additive);
		}

		private void FocusGroup(int id)
		{
			if (this.controlGroups[id].platoons.Count <= 0)
			{
				return;
			}
			RegimentsCameraController.active.CenterCameraOnPos(Queries.GetCenterOfMass(this.controlGroups[id].platoons));
		}

		public bool EnterCondition()
		{
			return inputState.opportunisticActionsAllowed;
		}

		/// <summary>
		/// Digits are checked from 0 upward, so if several go down in the same frame the lowest
		/// wins; gives -1 and false when no digit went down this frame.
		/// </summary>
		private bool TryGetNumerical(out int number)
		{
			if (Input.GetKeyDown(KeyCode.Alpha0))
			{
				number = 0;
				return true;
			}
			if (Input.GetKeyDown(KeyCode.Alpha1))
			{
				number = 1;
				return true;
			}
			if (Input.GetKeyDown(KeyCode.Alpha2))
			{
				number = 2;
				return true;
			}
			if (Input.GetKeyDown(KeyCode.Alpha3))
			{
				number = 3;
				return true;
			}
			if (Input.GetKeyDown(KeyCode.Alpha4))
			{
				number = 4;
				return true;
			}
			if (Input.GetKeyDown(KeyCode.Alpha5))
			{
				number = 5;
				return true;
			}
			if (Input.GetKeyDown(KeyCode.Alpha6))
			{
				number = 6;
				return true;
			}
			if (Input.GetKeyDown(KeyCode.Alpha7))
			{
				number = 7;
				return true;
			}
			if (Input.GetKeyDown(KeyCode.Alpha8))
			{
				number = 8;
				return true;
			}
			if (Input.GetKeyDown(KeyCode.Alpha9))
			{
				number = 9;
				return true;
			}
			number = -1;
			return false;
		}

		private static SceneSingletonAccessor<ControlGroupUserAction> ia = new SceneSingletonAccessor<ControlGroupUserAction>(false);

		private ControlGroup[] controlGroups;

		private MBTimer doublePressTimer;

		/// <summary>
		/// -1 matches no digit, so no press counts as a repeat until a group has been selected
		/// once.
		/// </summary>
		private int lastPressedGroup = -1;

		public event Action<PlatoonCore, int> PlatoonAddedEvent;

		public event Action<PlatoonCore> PlatoonRemovedEvent;
	}
}
