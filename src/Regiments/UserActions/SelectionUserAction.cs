/*
 * Turns left-button input into platoon selection through four states. A press outside UI records
 * the start point and resets a 0.3f double-click timer. A release selects the platoon under the
 * cursor and then waits for a second press, which selects every on-screen platoon of the same
 * type. Moving beyond SignificantDistance while held turns the press into a drag box, which
 * selects everything inside on release. Separately, each update clears player.refOnlySelection
 * once it is gone, not visible, unidentified or retreating.
 */
using System.Linq;
using meldefen.Regiments.Platoons;
using System.Collections.Generic;
using meldefen.Regiments.Audio;
using meldefen.Regiments.Cameras;
using UnityEngine;
using meldefen.Regiments.GUI.PlayerGUI.Regiment;

namespace meldefen.Regiments.UserActions
{
    /// <summary>
    /// Single- or multi-unit selection.
    /// </summary>
    public class SelectionUserAction : UserAction
    {
        public static SelectionUserAction instance { get { return ia.instance; } }

        public enum eSelectionState
        {
            Idle,
            Single,   // single click
            WaitForDouble, // waited for second click
            DragBox,   // dragging box
        }

        public eSelectionState state { get; protected set; }
        public Vector3 startSelectingPosition { get; protected set; }

        /// <summary>
        /// Obtained in Awake and removed in OnDestroy. Both steps are needed because TimerManager
        /// holds it as a persistent timer.
        /// </summary>
        private RTTimer doubleClickTimer;
        /// <summary>
        /// The distance in CursorData screen space that a held press must travel to become a drag
        /// box.
        /// </summary>
        private const float SignificantDistance = 1f;
        /// <summary>
        /// While true, the state is forced to Idle on every update and the refOnlySelection check
        /// is skipped.
        /// </summary>
        public bool isBlocked;

        public bool isActiveDragSelection { get { return this.state == eSelectionState.DragBox; } }

        private bool IsMouseMovedSignificantly
        {
            get { return Vector3.Distance(CursorData.active.screenSpacePosition, startSelectingPosition) > SignificantDistance; }
        }

        protected override void Awake()
        {
            base.Awake();
            doubleClickTimer = TimerManager.active.GetRTPersistentTimer(0.3f, "selectionUA");
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            TimerManager.active.RemovePersistentTimer(doubleClickTimer);
        }

        protected override void SceneUpdate()
        {
            base.SceneUpdate();

            if (isBlocked)
            {
                state = eSelectionState.Idle;
                return;
            }

            // main logic
            if (NullChecks.isNull(player.refOnlySelection) || !player.refOnlySelection.IsVisibleToPlr() || !player.refOnlySelection.isIdentified
                || player.refOnlySelection.isRetreating)
            {
                player.refOnlySelection = null;
                // wasRefSelectNull holds the previous update's state, so the event fires only on
                // the update the reference turns null, not on every update while it stays null.
                if (!wasRefSelectNull)
                    player.selection.OnSelectionChanged.Invoke();
            }
            wasRefSelectNull = NullChecks.isNull(player.refOnlySelection);

            switch (state)
            {
                case eSelectionState.Idle:
                    if (isMBDown)
                    {
                        startSelectingPosition = CursorData.active.screenSpacePosition;
                        state = eSelectionState.Single;
                        // The double-click window starts at the press, not at the release.
                        doubleClickTimer.Reset();
                        // A press and release in the same update select at once and skip the wait
                        // for a double click.
                        if (isMBUp) // if "click"
                        {
                            SelectSingle();

                            state = eSelectionState.Idle;
                        }
                    }
                    break;
                case eSelectionState.Single:
                    // Moving onto UI, or losing opportunistic actions, during the press cancels
                    // without selecting.
                    if (!validUAState)
                    {
                        state = eSelectionState.Idle;
                        return;
                    }

                    if (isMBUp)
                    {
                        SelectSingle();
                        state = eSelectionState.WaitForDouble;
                    }
                    else if (IsMouseMovedSignificantly)
                    {
                        if (isMBUp)
                        {
                            SelectMultiple();
                            state = eSelectionState.Idle;
                        }
                        else
                        {
                            // Held and moved: SelectionHelper draws the box until release.
                            state = eSelectionState.DragBox;
                        }
                    }
                    break;
                case eSelectionState.WaitForDouble:
                    // If the timer expires, the state returns to Idle. A second press in time
                    // selects all platoons of the same type instead of starting a new press.
                    if (doubleClickTimer.isDone) state = eSelectionState.Idle;
                    else if (isMBDown)
                    {
                        SelectAllSame();
                        state = eSelectionState.Idle;
                    }
                    break;
                case eSelectionState.DragBox:
                    // Losing opportunistic actions drops the box without selecting.
                    if (!inputState.opportunisticActionsAllowed)
                    {
                        state = eSelectionState.Idle;
                        return;
                    }

                    if (isMBUp)
                    {
                        SelectMultiple();
                        state = eSelectionState.Idle;
                    }
                    break;
            }
        }

        private bool validUAState { get { return inputState.opportunisticActionsAllowed && !CursorData.active.isOverUI; } }
        /// <summary>
        /// Presses count only in a valid state, but releases are taken anywhere.
        /// </summary>
        private bool isMBDown { get { return Input.GetMouseButtonDown((int)MouseButton.Left) && validUAState; } }
        private bool isMBUp { get { return Input.GetMouseButtonUp((int)MouseButton.Left); } }

        private bool wasRefSelectNull = true;

        private void SelectSingle()
        {
            player.refOnlySelection = null;

            // With ALLOW_ENEMY_SELECTION, any platoon under the cursor can be hit; otherwise only
            // the player's own.
            PlatoonCore hitPlt = GLOBALOVERRIDES.ALLOW_ENEMY_SELECTION ? CursorData.active.firstPlatoon : CursorData.active.playerPlatoon;
            if (hitPlt == null)
            {
                // enemy platoon selection
                if (CursorData.active.firstPlatoon != null && CursorData.active.firstPlatoon.isIdentified)
                {
                    // An identified platoon that the click did not hit is shown through
                    // refOnlySelection. The real selection is emptied, and the change event is
                    // raised directly.
                    selection.Clear();
                    player.refOnlySelection = CursorData.active.firstPlatoon;
                    selection.OnSelectionChanged.Invoke();
                    return;
                }
                // if nothing was selected - empty the previous selection
                ProcessEmptyClick();
                return;
            }
            // With the additive modifier held, clicking a selected platoon removes it.
            if (UserAction.isAdditive && selection.Contains(hitPlt))
            {
                selection.Remove(hitPlt);
                return;
            }
            if (!UserAction.isAdditive && selection.Contains(hitPlt))
            {
                // Clicking an already selected platoon without the modifier cycles through the
                // platoons under the cursor. With [A, B, C] and B hit, index 1 becomes 2 and C
                // alone is selected; clicking C wraps to A.
                int ind = CursorData.active.platoons.IndexOf(hitPlt);
                if (ind != -1)
                {
                    int newInd = (ind + 1) % CursorData.active.platoons.Count;
                    selection.Add(CursorData.active.platoons[newInd], false);
                    return;
                }
            }
            VoiceReportsManager.active.AddVoiceReport(eVoiceReportTypes.Selected, hitPlt.voiceNationality);
            selection.Add(hitPlt, UserAction.isAdditive);
        }

        private void SelectAllSame()
        {
            player.refOnlySelection = null;

            // Unlike SelectSingle, this uses only the player's own platoon, whatever the override.
            PlatoonCore hitPlt = CursorData.active.playerPlatoon;
            if (hitPlt == null)
            {
                // if nothing was selected - empty the previous selection
                ProcessEmptyClick();
            }
            else
            {
                Rect fullScreenRect = new Rect(0, 0, Screen.width, Screen.height);
                // Candidates are the player's platoons that are not isSlave, fall inside a
                // full-screen rect, and pass IsSameType.
                var platoons = GameQueries.activePlayer.subordinatePlatoons
                    .Where(p => !p.isSlave && CursorQueries.IsPltFocused(p, fullScreenRect) && IsSameType(hitPlt, p))
                    .ToList();
                selection.AddRange(platoons, UserAction.isAdditive);
            }
        }

        private bool IsSameType(PlatoonCore plt, PlatoonCore otherPlt)
        {
            // An exclusive-or: both platoons must be companies, or neither.
            if ((plt.isCompany && !otherPlt.isCompany) || (!plt.isCompany && otherPlt.isCompany))
                return false;
            if (plt.parameters.unitParameters != otherPlt.parameters.unitParameters)
                return false;
            if (plt.parameters.squadRig != otherPlt.parameters.squadRig)
                return false;
            return true;
        }

        private void ProcessEmptyClick()
        {
            // An empty click keeps the selection when the additive modifier is held or sticky
            // selection is on.
            if (!UserAction.isAdditive && !SettingsManager.active.gameSettings.UseStickySelection)
            {
                player.refOnlySelection = null;
                selection.Clear();
            }
        }

        private void SelectMultiple()
        {
            player.refOnlySelection = null;

            List<PlatoonCore> droppedPlatoons = new List<PlatoonCore>();

            foreach (var plt in GLOBALOVERRIDES.ALLOW_ENEMY_SELECTION ? GameQueries.allPlatoons : GameQueries.activePlayer.subordinatePlatoons)
            {
                // onlyPlayer is the inverse of the override, so other sides' platoons are boxed
                // only when it is set.
                if (IsPltFocused(plt, !GLOBALOVERRIDES.ALLOW_ENEMY_SELECTION))
                {
                    droppedPlatoons.Add(plt);
                }
            }

            // Supply platoons are kept only when the box holds nothing else. Two other platoons
            // plus one supply select just the two, while a lone supply platoon is selected.
            if (droppedPlatoons.Exists(p => !p.parameters.isSupply)) droppedPlatoons.RemoveAll(p => p.parameters.isSupply);

            if (droppedPlatoons.Count > 0)
            {
                // One voice report is played, using the first platoon's nationality.
                VoiceReportsManager.active.AddVoiceReport(eVoiceReportTypes.Selected,
                    droppedPlatoons[0].voiceNationality);
            }

            selection.AddRange(droppedPlatoons, UserAction.isAdditive);
        }

        public bool IsPltFocused(PlatoonCore plt, bool onlyPlayer = true)
        {
            Vector2 pressPoint = new Vector2(startSelectingPosition.x, startSelectingPosition.y);
            Vector2 cursorPoint = new Vector2(CursorData.active.screenSpacePosition.x, CursorData.active.screenSpacePosition.y);
            // The rect spans from the press point to the current cursor. It must therefore be read
            // while the cursor marks the box's far corner, as SelectMultiple does on release.
            Rect rect = Rect.MinMaxRect(pressPoint.x, pressPoint.y, cursorPoint.x, cursorPoint.y);

            return CursorQueries.IsPltFocused(plt, rect, onlyPlayer);
        }

        private static SceneSingletonAccessor<SelectionUserAction> ia = new SceneSingletonAccessor<SelectionUserAction>();



    }
}
