/*
 * Abstract base giving a commander references to the controller components on its own GameObject.
 * Cache fills them with GetComponent; until it runs they are unset, and HideInInspector keeps
 * these public fields out of the Inspector.
 */
using UnityEngine;
using meldefen.Regiments.Projectiles;
using meldefen.Regiments.Platoons.Status;
using meldefen.Regiments.Platoons.Modules;
using meldefen.Regiments.Zones;
using meldefen.Regiments.Platoons;
using meldefen.Localization;
using meldefen.Regiments.Units;

namespace meldefen.Regiments.Commanders
{
    public abstract class CommanderBase : MonoBehaviour
    {
        [HideInInspector] public DeploymentPointsController deploymentPoints;
        [HideInInspector] public TacAidPointsController TAPoints;
        [HideInInspector] public CommanderHQManager HQManager;
        [HideInInspector] public PlatoonShop platoonShop;
        [HideInInspector] public TacAidFactory tacAidFactory;
        [HideInInspector] public TaskForceShop tfShop;
        [HideInInspector] public PlatoonFactory platoonFactory;

        /// <summary>
        /// Virtual so subclasses can look up further components; a component absent from the
        /// GameObject leaves its field null.
        /// </summary>
        public virtual void Cache()
        {
            deploymentPoints = GetComponent<DeploymentPointsController>();
            TAPoints = GetComponent<TacAidPointsController>();
            HQManager = GetComponent<CommanderHQManager>();
            platoonShop = GetComponent<PlatoonShop>();
            tacAidFactory = GetComponent<TacAidFactory>();
            tfShop = GetComponent<TaskForceShop>();
            platoonFactory = GetComponent<PlatoonFactory>();
        }
    }
}
