/*
 * Base for game modes with mission tasks, which marks every task completed or failed when the
 * session ends. Scene setup creates the list and subscribes to session end. Three real-time
 * seconds later it calls the subclass's AddMissionTasks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments.GameModes {
    public abstract class TaskManagerBase : SceneBehaviour {
        protected List<MissionTask> missionTasks;

        protected virtual void SessionFinishedHandler(eSessionEndType endType) {
            // Unsubscribing on the first call resolves the tasks at most once; interrupted games
            // and early exits leave them unchanged.
            GameController.active.SessionFinished -= SessionFinishedHandler;
            if (GameController.active.gameResult == eGameResult.Interrupted || endType == eSessionEndType.EarlyExit) return;
            // A win for the active player's side completes every task, and any other winner fails
            // them all.
            if (GameController.active.winningSide == GameQueries.activePlayer.side) missionTasks.ForEach(mt => mt.SetState(eMissionTaskStatuses.Completed, false));
            else missionTasks.ForEach(mt => mt.SetState(eMissionTaskStatuses.Failed, false));
        }

        private void OnDisable() {
            GameController.active.SessionFinished -= SessionFinishedHandler;
        }

        private IEnumerator DelayTaskPost() {
            // A realtime wait, so a scaled or paused clock does not hold the tasks back.
            yield return new WaitForSecondsRealtime(3f);
            AddMissionTasks();
        }

        protected override void OnSceneSetUp() {
            base.OnSceneSetUp();
            missionTasks = new List<MissionTask>();
            GameController.active.SessionFinished += SessionFinishedHandler;
            StartCoroutine(DelayTaskPost());
        }

        protected abstract void AddMissionTasks();
    }
}
