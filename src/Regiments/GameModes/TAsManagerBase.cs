/*
 * Hands a list of tactical aid articles to an AI commander and charges that commander points when
 * one of its air units is lost. Setup copies the articles, prewarms the list and adds each article
 * to the commander's first task force. It then subscribes to air unit removals until scene unload.
 */
using System.Collections.Generic;
using meldefen.Regiments.AI;
using meldefen.Regiments.Aircraft;
using meldefen.Regiments.AI.Skitter;
using UnityEngine;

namespace meldefen.Regiments.GameModes {
    public abstract class TAsManagerBase : SceneBehaviour {
        protected SkitterAI skitter;
        protected List<TacAidArticle> taArticles;

        protected virtual void Setup(TAList taList, SkitterAI skitter) {
            this.skitter = skitter;
            taArticles = new List<TacAidArticle>();
            taList.TAs.ForEach(ta => taArticles.Add(ta));
            taList.Prewarm();
            taArticles.ForEach(ta => skitter.commander.taskForces[0].AddTacAidArticle(ta));
            AirUnitEvents.AirUnitRemoved += AirUnitRemovedHandler;
        }

        protected override void OnSceneUnloading() {
            base.OnSceneUnloading();
            AirUnitEvents.AirUnitRemoved -= AirUnitRemovedHandler;
        }

        protected virtual void AirUnitRemovedHandler(AirUnitCore airUnit, AirUnitDeathEventData aded) {
            if (aded == null) return;
            // Only losses that carry death data and were called in by this commander cost 15 TA
            // points.
            if (airUnit.core.caller != null && airUnit.core.caller == skitter.commander) {
                skitter.commander.TAPoints.RemoveTP(15f);
            }
        }
    }
}
