/*
 * Runs a scripted mission sequence. A subclass registers steps and recurring conditions through
 * the Scripting helpers. Activate then starts only the first registered step, and OnDestroy tears
 * down every registered step and condition and empties both lists. The other protected helpers
 * call scene singletons through their active instances. With them, script code can show tutorial
 * text, spotlight a world point, spawn, select or remove platoons, build and move zones, block
 * input, play sounds and add mission tasks. The step and condition lists are instance fields, so
 * each chain owns its own.
 */
using meldefen.Localization;
using meldefen.Regiments.Audio;
using meldefen.Regiments.Commanders;
using meldefen.Regiments.Cameras;
using meldefen.Regiments.GUI;
using meldefen.Regiments.GUI.WorldGUI;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.GUI.PlayerGUI;
using meldefen.Regiments.Zones;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace meldefen.Regiments.MissionScript
{
    public abstract class ScriptChainBase
    {
        /// <summary>
        /// Reads GameQueries.activePlayer on every access rather than caching it, so it follows
        /// whichever commander is active at that moment.
        /// </summary>
        protected PlayerCommander player { get { return GameQueries.activePlayer; } }

        /// <summary>
        /// Steps are kept in registration order, and index 0 is the entry step that Activate
        /// starts. At least one step must be added before Activate, or the indexing throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        protected List<IStep> steps = new List<IStep>();
        /// <summary>
        /// Conditions in this list are already running once added; the list exists so OnDestroy can
        /// shut them down.
        /// </summary>
        protected List<RecurringMBCondition> recurringMBs = new List<RecurringMBCondition>();

        public virtual void Activate()
        {
            // Later steps in the list are not activated by this method.
            steps[0].Activate();
        }

        public virtual void OnDestroy()
        {
            // Steps are torn down before recurring conditions, and both before the lists are
            // cleared. Clearing means a second OnDestroy call finds nothing left to destroy.
            steps.ForEach(s => s.OnDestroy());
            recurringMBs.ForEach(rmb => rmb.OnDestroy());

            steps.Clear();
            recurringMBs.Clear();
        }

        #region Scripting

        protected ChainStep AddChainStep(string name)
        {
            var step = new ChainStep(name);
            // The step is recorded before it is returned, so OnDestroy reaches it even if the
            // caller never stores the reference.
            steps.Add(step);
            return step;
        }

        protected BranchStep AddBranchStep(string name)
        {
            var step = new BranchStep(name);
            // Branch steps share the list with chain steps, so a branch added first becomes the
            // entry step that Activate starts.
            steps.Add(step);
            return step;
        }

        protected void AddAndActiveRecurringMBCondition(RecurringMBCondition condition)
        {
            // Unlike steps, which wait for Activate, the condition is activated immediately on
            // registration.
            recurringMBs.Add(condition);
            condition.Activate();
        }


        #endregion

        #region Tutorial UI
        protected void HideTutorialMessage(float time = 0.15f)
        {
            TutorialMessagePanel.active.FadeOut(time);
        }

        protected void DisplayTutorialMessage(string LocToken, string hintLocToken = null)
        {
            // The panel is hidden with the same 0.15 value that HideTutorialMessage defaults to,
            // then refilled. Both tokens are resolved through LocalizationManager, so callers pass
            // keys, not display text, and SetHint is not called at all when hintLocToken is null.
            TutorialMessagePanel.active.Hide(0.15f);
            TutorialMessagePanel.active.SetText(LocalizationManager.GetString(LocToken));
            if(hintLocToken != null)
                TutorialMessagePanel.active.SetHint(LocalizationManager.GetString(hintLocToken));
        }

        /// <summary>
        /// Projects the point through the Main camera with the Y-corrected screen conversion, then
        /// builds a square of side width centred on that screen point. With the default width of
        /// 100, the focus mask gets a 100 by 100 rectangle around the target.
        /// </summary>
        protected void HighlightWorldPos(Vector3 worldPos, float width = 100)
        {
            // Convert world points into gui coord
            Rect rect = ((Vector2)CameraMarkerManager.GetCamera(eCameraMarkers.Main).WorldToScreenPoint_CorrectY(worldPos)).RectByCenter(Vector2.one * width);

            UIFocusMask.active.Focus(rect);
        }
        #endregion

        #region Game Logic

        /// <summary>
        /// Spawns for any side and slot straight from the parameters, with the commander looked up
        /// fresh on each call.
        /// </summary>
        protected PlatoonCore SpawnPlatoon(PlatoonParameters pltParams, Vector3 position, eSides side, eCommanderSlots cmdrSlot)
        {
            return CommandersManager.active.GetCommanderAtSlot(side, cmdrSlot).platoonFactory.SpawnPlatoon(pltParams, position);
        }

        protected PlatoonCore SpawnPlayerPlatoon(PlatoonParameters pltParams, Vector3 position, eVeterancy xpLvl = eVeterancy.Regular)
        {
            // Always targets the Blue side's first commander slot. It goes through
            // PlatoonConstructionData so the veterancy level can be set before spawning,
            // defaulting to Regular.
            var commander = CommandersManager.active.GetCommanderAtSlot(eSides.Blue, eCommanderSlots.Slot1);
            var constructionData = new PlatoonConstructionData(pltParams, position);
            constructionData.XPLvl.value = xpLvl;
            return commander.platoonFactory.SpawnPlatoon(constructionData);
        }

        protected PlatoonCore SpawnPlatoonByScript(SpawnPlatoonScriptEvent scriptEvent)
        {
            scriptEvent.StartScriptEvent();
            return scriptEvent.lastSpawnedInstance;
        }

        protected List<PlatoonCore> SpawnPlatoonsByScript(List<SpawnPlatoonScriptEvent> scriptEvents)
        {
            // All events are started before any result is read, and the returned list keeps the
            // input order, so result i belongs to scriptEvents[i].
            scriptEvents.ForEach(s => s.StartScriptEvent());
            return scriptEvents.Select(s => s.lastSpawnedInstance).ToList();
        }

        protected void RemovePlatoon(PlatoonCore plt)
        {
            // Null input is skipped silently.
            if (plt.IsNull())
                return;

            plt.Remove();
        }

        protected bool SelectPlatoon(PlatoonCore plt)
        {
            // A null platoon returns false without touching the selection; otherwise the platoon
            // is added to the active player's selection and true is returned.
            if (plt.IsNull())
                return false;

            GameQueries.activePlayer.selection.Add(plt);
            return true;
        }

        protected void FocusCamOn(Vector3 worldPos)
        {
            RegimentsCameraController.active.CenterCameraOnPos(worldPos);
        }

        protected void BlockControls(bool pause = true)
        {
            // Input is always blocked; pausing happens only when pause is true.
            InputStateController.active.BlockInput();
            if (pause)
                PauseManager.active.Pause();
        }

        protected void ReleaseControls()
        {
            InputStateController.active.AllowInput();

            // RollBack is called whether or not the matching BlockControls call paused.
            PauseManager.active.RollBack();
        }

        protected ZoneCore MakeLabelZone(string locID, Color textColor, Vector3 position, float size, bool borderless = false)
        {
            // A fresh random ID is generated for every label zone, so callers keep the returned
            // ZoneCore to refer to it later.
            return MapZoneFactory.active.MakeLabelZone(WPUtils.GetRandomID(), locID, textColor, position, size, borderless);
        }

        protected ZoneCore MakeStartingZone(eSides side, Vector3 position, float size)
        {
            return MapZoneFactory.active.MakeCompositeStartingZone(side, position, size);
                
        }

        protected ObjectiveZone MakeObjectiveZone(string zoneName, eSides side, Vector3 position, float size)
        {
            var zone = MapZoneFactory.active.MakeObjectiveZone(zoneName, position, size);
            // Ownership is forced right after creation, so the zone starts owned by the given
            // side.
            zone.ForceSetOwnership(side);
            return zone;
        }

        protected void MoveZone(ZoneCore zone, Vector3 pos)
        {
            // Activating first means that moving a zone hidden with HideZone also shows it again.
            zone.SetActive(true);
            zone.MoveTo(pos);
        }

        protected void MoveZone(ZoneCore zone, Vector3 pos, float size)
        {
            MoveZone(zone, pos);
            // The zone is moved and shown first, then reshaped to a rectangle of the given size.
            zone.queries.SetShape(eZoneShape.Rect, size);
        }

        protected void RenameLabelZone(ZoneCore zone, string locID, Color color)
        {
            // Looks for the ZoneLabel on the zone or its children. A zone without one throws a
            // UnityException instead of silently skipping the rename.
            var zoneLbl = zone.GetComponentInChildren<ZoneLabel>();
            if (zoneLbl == null)
                throw new UnityException("Zone has no ZoneLabel component");

            zoneLbl.Setup(zone, locID, color);
        }

        protected void HideZone(ZoneCore zone)
        {
            zone.SetActive(false);
        }

        protected void ShowZone(ZoneCore zone)
        {
            zone.SetActive(true);
        }
        #endregion

        #region Sounds
        protected void PlaySound(AudioClip sound)
        {
            UISoundsManager.active.PlaySound(sound);
        }

        protected void PlayNextStepSound()
        {
            UISoundsManager.active.PlaySound(UISoundsManager.eUISoundEvents.TutorialNextStep, 0.7f);
        }

        protected void PlayWinSound()
        {
            UISoundsManager.active.PlaySound(UISoundsManager.eUISoundEvents.TutorialWinStep, 1.1f);
        }

        protected void PlayFailSound()
        {
            UISoundsManager.active.PlaySound(UISoundsManager.eUISoundEvents.TutorialFailStep);
        }

        #endregion

        #region Mission GUI

        protected MissionTask AddMissionTask(string taskLocID)
        {
            // The panel creates the task from a localization ID, and the returned MissionTask is
            // the handle the script keeps.
            return MissionTasksPanel.active.AddMissionTask(taskLocID);
        }

        #endregion
    }
}
