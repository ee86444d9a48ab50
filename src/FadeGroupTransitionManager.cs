/*
 * Switches which UI fade group is shown. A transition fades out every registered group except the
 * target and fades the target in, over a duration measured in unscaled real time. Groups add and
 * remove themselves through the register methods, and the static active property reaches the
 * single instance. currentGroup and lastScreenGroup track what is shown so
 * RestoreLastDisplayedGroup can swap back, and isInTransition stays true until the transition time
 * has passed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using meldefen.Fadeables;

namespace meldefen
{
    public class FadeGroupTransitionManager : MonoBehaviour
    {
        private static SingletonAccessor<FadeGroupTransitionManager> _activeAcc = new SingletonAccessor<FadeGroupTransitionManager>(false);
        public static FadeGroupTransitionManager active => _activeAcc.instance;

        [UnityEngine.Range(0f, 5f)]
        public float defaultTransitionTime = 0.66f;

        List<FadeGroup> allFadeGroups;
        FadeGroup currentGroup, lastScreenGroup;
        public bool isInTransition { get; protected set; } = false;

        private void Awake() {
            allFadeGroups = new List<FadeGroup>();
        }

        public virtual void TransitionTo(eCanvasMarkers canvMarker, float transitionTime)
        {
            TransitionTo(FadeGroupMarkerManager.GetFadeGroup(canvMarker), transitionTime);
        }
        public virtual void TransitionTo(eCanvasMarkers canvMarker)
        {
            TransitionTo(FadeGroupMarkerManager.GetFadeGroup(canvMarker), defaultTransitionTime);
        }
        public virtual void TransitionTo(FadeGroup targetCG)
        {
            TransitionTo(targetCG, defaultTransitionTime);
        }
        public virtual void TransitionTo(FadeGroup targetCG, float transitionTime)
        {
            // Null, including a marker lookup that finds no group, throws before any state
            // changes.
            if (targetCG == null) {
                throw new UnityException("Target FadeGroup does not exist");
            }

            lastScreenGroup = currentGroup;
            currentGroup = targetCG;
            ScreenGroupsTransition(targetCG, transitionTime);
        }
        public virtual void RestoreLastDisplayedGroup()
        {
            if (lastScreenGroup == null) { return; }
            
            ScreenGroupsTransition(lastScreenGroup, defaultTransitionTime);

            var tempFGStore = lastScreenGroup;
            // Swapping rather than clearing means repeated calls toggle between the two most
            // recent groups.
            lastScreenGroup = currentGroup;
            currentGroup = tempFGStore;
        }

        public virtual void HideAll()
        {
            // Only lastScreenGroup moves; currentGroup stays, so a later restore fades the hidden
            // group back in.
            lastScreenGroup = currentGroup;
            for (int i = 0; i < allFadeGroups.Count; i++)
            {
                allFadeGroups[i].FadeOut(defaultTransitionTime);
            }
        }

        public void RegisterFadeGroup(FadeGroup fadeGroup) {
            allFadeGroups.ExclAdd(fadeGroup, false);
        }

        public void UnregisterFadeGroup(FadeGroup fadeGroup) {
            allFadeGroups.ExplRemove(fadeGroup, false);
        }

        /////////Coroutines////////////////////

        void ScreenGroupsTransition(FadeGroup targetCG, float transitionTime)
        {
            // Stopping the running coroutine skips its closing reset, so the flag is cleared here.
            // The new coroutine sets it again at once, because it runs up to its first yield
            // inside StartCoroutine.
            isInTransition = false;
            StopAllCoroutines();
            StartCoroutine(TransitionCoroutine(targetCG, transitionTime));
        }

        IEnumerator TransitionCoroutine(FadeGroup targetCG, float transitionTime)
        {
            isInTransition = true;
            for (int i = 0; i < allFadeGroups.Count; i++)
            {
                if (allFadeGroups[i] == targetCG) { continue; }

                allFadeGroups[i].FadeOut(transitionTime);
            }
            targetCG.FadeIn(transitionTime);
            yield return new WaitForSecondsRealtime(transitionTime);

            isInTransition = false;
        }
    }
}
