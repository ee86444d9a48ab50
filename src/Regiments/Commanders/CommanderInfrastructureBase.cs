/*
 * Base for commander sub-controllers: it finds the owning Commander once through
 * LazyInit.GetControllerLink and reaches sibling controllers through that Commander, so every
 * subclass gets to the others via one link.
 */
using UnityEngine;

namespace meldefen.Regiments.Commanders {
    public abstract class CommanderInfrastructureBase : MonoBehaviour {
        bool cachedCommander;
        Commander _commanderController;
        public virtual Commander commander {
            get {
                // The flag, not a null test, decides whether to look up, so the lookup runs once
                // and later calls return the cached field as it is.
                if (!cachedCommander) {
                    LazyInit.GetControllerLink(ref _commanderController, gameObject);

                    cachedCommander = true;
                }
                return _commanderController;
            }
        }

        public virtual DeploymentPointsController deploymentPoints {
            get { return commander.deploymentPoints; }
        }

        public virtual TacAidPointsController TAPoints {
            get { return commander.TAPoints; }
        }

        public virtual CommanderHQManager HQManager {
            get { return commander.HQManager; }
        }

        public virtual PlatoonShop platoonShop {
            get { return commander.platoonShop; }
        }

        public virtual TacAidFactory tacAidFactory {
            get { return commander.tacAidFactory; }
        }

        public virtual TaskForceShop tfShop {
            get { return commander.tfShop; }
        }

        public virtual PlatoonFactory platoonFactory {
            get { return commander.platoonFactory; }
        }
    }
}
