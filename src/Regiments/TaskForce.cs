/*
 * Builds the runtime form of a task force from its parameters: a callsign generator, one stack per
 * platoon article and one instance per tac-aid article. Each addition is announced through a
 * static event, and OnDestroy forwards to every stack and instance so they unsubscribe from events
 * and release their timers.
 */
using meldefen.Regiments.Commanders;
using meldefen.Regiments.TacAids;
using System;
using System.Collections.Generic;

using UnityEngine;


namespace meldefen.Regiments
{
    public class TaskForce
    {
        public TaskForceParameters parameters { get; protected set; }
        public Commander commander;
        public StackCallsignGenerator callsignGen { get; protected set; }
        public List<StackBase> pltStacks { get; protected set; }
        public List<TacAidArticleInstance> tacAidArticleInstances { get; protected set; }

        public static event Action<TaskForce, StackBase> PltArticleAdded;
        public static event Action<TaskForce, TacAidArticleInstance> TAArticleAdded;
        //Constructer
        public TaskForce(Commander commander, TaskForceParameters parameters)
        {
            this.commander = commander;
            this.parameters = parameters;
            // initialize callsign gen
            this.callsignGen = new StackCallsignGenerator(parameters.callSign, parameters.callsignPattern);

            pltStacks = new List<StackBase>();
            tacAidArticleInstances = new List<TacAidArticleInstance>();
            // process articles, passing information along for initialization
            for (int i = 0; i < parameters.pltArticles.Count; i++)
            {
                // The loop index becomes the stack's index within the task force, which the stack
                // passes on to callsign generation.
                AddPltArticle(i, parameters.pltArticles[i]);
            }
            parameters.tacAidArticles.ForEach((ta) => AddTacAidArticle(ta));

        }

        public void OnDestroy()
        {
            pltStacks.ForEach((pai) => pai.OnDestroy());
            tacAidArticleInstances.ForEach((tai) => tai.OnDestroy());
        }
        public StackBase AddPltArticle(int indexInTF, PlatoonArticle platoonArticle)
        {
            StackBase newArticleCopy;
            // Company parameters get a CompanyStack and all others a PlatoonStack; both subscribe
            // to platoon events while being constructed.
            if (platoonArticle.platoonParameters.isCompany)
            {
                newArticleCopy = new CompanyStack(indexInTF, platoonArticle, this);
            }
            else
            {
                newArticleCopy = new PlatoonStack(indexInTF, platoonArticle, this);
            }

            //In case we want to be able to modify TF's during gameplay, not just campaign or maybe adjustable reserves
            pltStacks.Add(newArticleCopy);
            // These events are static and fire for every task force, so handlers receive the task
            // force as first argument to tell them apart.
            PltArticleAdded?.Invoke(this, newArticleCopy);
            return newArticleCopy;
        }
        public TacAidArticleInstance AddTacAidArticle(TacAidArticle tacAidArticle)
        {
            TacAidArticleInstance newArticleCopy;
            newArticleCopy = new TacAidArticleInstance(tacAidArticle, this);
            tacAidArticleInstances.Add(newArticleCopy);

            TAArticleAdded?.Invoke(this, newArticleCopy);
            return newArticleCopy;
        }
    }
}
