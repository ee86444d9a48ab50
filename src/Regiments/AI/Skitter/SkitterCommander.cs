/*
 * Commander variant for an AI side. It runs the normal commander initialisation with the same task
 * force, income, camo, decal and coalition arguments, then finds the SkitterAI on this object or
 * its children and keeps it in skitter.
 */
using System.Collections.Generic;
using meldefen.Regiments.Commanders;
using UnityEngine.Events;
using meldefen.Regiments.Shopping;
using meldefen.Regiments.SceneManagement;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.Zones;


namespace meldefen.Regiments.AI.Skitter
{
    public class SkitterCommander : Commander
    {
        /// <summary>
        /// Stays null until Init runs, and stays null afterwards if GetComponentInChildren finds no
        /// SkitterAI.
        /// </summary>
        public SkitterAI skitter { get; protected set; }





        // Commander abstract methods
        public override void Init(List<TaskForceParameters> purchasedTFs,
                                  List<TaskForceParameters> availableTFs,
                                  IncomeParameters incomeParameters,
                                  CamoParameters camoParams,
                                  DecalParameters decalParams,
                                  eCoalitions coalition,
                                  IncomeModifiers incomeMods = null)
        {
            // Call base init
            base.Init(purchasedTFs, availableTFs, incomeParameters, camoParams, decalParams, coalition, incomeMods);

            // Basic skitter commander init
            this.skitter = GetComponentInChildren<SkitterAI>();
        }

    }
}
