/*
 * A commander MonoBehaviour holds one side's identity (side, slot, coalition, color), its task
 * forces and the platoons registered under it. Awake creates the platoon list and a generic
 * callsign generator. Init must then run before OnDisable, because Init creates the task force
 * list that OnDisable walks. Init also sets up the shop, deployment point and tac-aid point
 * components that CommanderBase.Cache looks up. Platoons join through Register and leave through
 * the global PlatoonRemoved event, which is subscribed in Start and unsubscribed in OnDisable.
 */
using meldefen.Localization;
using System.Collections.Generic;
using UnityEngine;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Projectiles;
using System;
using meldefen.Regiments.Platoons.Modules;
using meldefen.Regiments.Units;
using meldefen;
using meldefen.Regiments.Platoons.Status;
using meldefen.Regiments.Zones;
using UnityEngine.UI.Extensions;

namespace meldefen.Regiments.Commanders
{
    public class Commander : CommanderBase
    {
        public ForceSetupParameters forceSetup { get; protected set; }
        public eSides side;
        public eCommanderSlots slot;
        public bool hideInResults;
        public eCoalitions coalition;
        public Color color;
        public event Action MainBodyAdded;
        public List<TaskForce> taskForces { get; protected set; }
        public string serviceName;
        public string[] nameLocIDs;
        /// <summary>
        /// Resolved through LocalizationManager on each read rather than stored.
        /// </summary>
        public string displayName { get { return LocalizationManager.GetString(nameLocIDs); } }
        public CallsignGenerator defaultCallsignGen { get; protected set; }
        public List<PlatoonCore> subordinatePlatoons { get; protected set; }
        public CamoParameters camoParams { get; protected set; }
        public DecalParameters decalParams { get; protected set; }
        public IncomeParameters incomeParameters { get; protected set; }
        public IncomeModifiers incomeMods { get; protected set; }
        public string GUID = Guid.NewGuid().ToString();
        public float repairTimeMult = 1f;
        public int RegLevel_TAs = 1;

        protected virtual void Awake()
        {
            subordinatePlatoons = new List<PlatoonCore>();
            defaultCallsignGen = new CallsignGenerator(CallsignGeneratorBase.eCallsignNationality.Generic);
        }

        void Start()
        {
            PlatoonEvents.PlatoonRemoved += PlatoonRemovedHandler;
        }

        void OnDisable()
        {
            taskForces.ForEach(tf => tf.OnDestroy());
            GameQueries.commanders.Remove(this);
            PlatoonEvents.PlatoonRemoved -= PlatoonRemovedHandler;
        }

        /// <summary>
        /// The setup's main body becomes the only purchased task force and the setup's task forces
        /// become the available ones. Camo, decals and coalition also come from the setup.
        /// </summary>
        public virtual void Init(ForceSetupParameters forceSetup, IncomeParameters incomeParameters, IncomeModifiers incomeMods)
        {
            this.forceSetup = forceSetup;
            Init(forceSetup.mainBody.AsList(), forceSetup.taskForces, incomeParameters, forceSetup.camoParams, forceSetup.decalParams, forceSetup.coalition, incomeMods);
        }

        public virtual void Init(List<TaskForceParameters> purchasedTFs, List<TaskForceParameters> availableTFs, IncomeParameters incomeParameters, CamoParameters camoParams, DecalParameters decalParams, eCoalitions coalition, IncomeModifiers incomeMods = null)
        {
            this.coalition = coalition;
            taskForces = new List<TaskForce>();
            color = GetColor();
            this.camoParams = camoParams;
            this.decalParams = decalParams;
            this.incomeParameters = incomeParameters;
            // A null argument is replaced by a default IncomeModifiers, and it must be set here
            // because tfShop.Init and deploymentPoints.Setup below read this.incomeMods.
            this.incomeMods = (incomeMods == null) ? new IncomeModifiers() : incomeMods;
            tfShop.Init(availableTFs, incomeParameters, this.incomeMods.taskForceMode);
            // The shop is initialised with the available list before each purchased task force is
            // added to it.
            foreach (TaskForceParameters tf in purchasedTFs)
                tfShop.AddTF(tf);
            deploymentPoints.Setup(incomeParameters, this.incomeMods);
            TAPoints.SetIncome(incomeParameters);
        }

        protected virtual Color GetColor()
        {
            return SessionColors.active.GetCommanderColor(side);
        }

        public void AddTF(TaskForce tf)
        {
            taskForces.Add(tf);
            // The first task force added is the main body, so MainBodyAdded fires only when the
            // list goes from empty to one entry.
            if(taskForces.Count == 1)
            {
                MainBodyAdded?.Invoke();
            }
        }

        public virtual void Register(PlatoonCore platoon)
        {
            subordinatePlatoons.Add(platoon);
            GameQueries.Register(platoon);
        }

        protected virtual void PlatoonRemovedHandler(PlatoonCore platoon, PlatoonDeathEventData pded)
        {
            // PlatoonRemoved is global, so each commander ignores platoons that belong to other
            // commanders.
            if (platoon.commander != this)
                return;
            // Remove returns false for a platoon never registered here or already removed. That
            // way the unregister and the parent detach happen at most once per platoon.
            if(subordinatePlatoons.Remove(platoon))
            {
                GameQueries.Unregister(platoon);
                platoon.transform.parent = null;
            }
        }

        public List<TacAidArticleInstance> GetAllTAAIs()
        {
            // Builds a new list on each call, in task force order; it is empty when there are no
            // task forces.
            List<TacAidArticleInstance> taais = new List<TacAidArticleInstance>();
            foreach (TaskForce tf in taskForces)
                taais.AddRange(tf.tacAidArticleInstances);
            return taais;
        }
    }
}
