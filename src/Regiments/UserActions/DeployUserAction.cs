/*
 * Handles placing the player's platoons during the deployment phase, reusing the move action's
 * group layout but teleporting platoons instead of ordering them to move. MoveGroup lays out one
 * destination per selected platoon, ProcessDestinations snaps ground units onto the land navmesh,
 * and each remaining point inside the Blue deployment area gets a DeployPlatoon call.
 * DeployPlatoon teleports the platoon and, when the game setup asks for it, entrenches it and any
 * company subordinates. IsMapClickAllowed keeps clicks outside the Blue area from being accepted.
 */
using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments.Navigation;
using meldefen.Regiments.Platoons;
using meldefen.Regiments.UserActions.Move;
using UnityEngine;

namespace meldefen.Regiments.UserActions
{
    public class DeployUserAction : MoveUserAction
    {
        private static DeployUserAction _instance;
        /// <summary>
        /// Lazily located with FindObjectOfType and cached; if no instance exists it returns null,
        /// and the search runs again on the next access.
        /// </summary>
        public static DeployUserAction instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<DeployUserAction>();
                }
                return _instance;
            }
        }

        protected override bool ActivationCondition()
        {
            // Fires only on the frame the confirm button goes down, with a group selected,
            // opportunistic actions allowed, the cursor over the play field and the game in
            // deployment.
            return hasGroupSelected && Input.GetMouseButtonDown(ConfirmMBID) &&
                inputState.opportunisticActionsAllowed && CursorData.active.isInPlayField &&
                inputState.isInDeployment;
        }

        protected override void MoveGroup(Vector3 groupDest, Quaternion groupRot, MoveCommandParameters mcp)
        {
            // The formation width scales with the selection, for example 4 platoons with
            // lastPerUnitWidth 50 are spread over 200.
            var destinations = groupDM.GetDestinations(selection.list, groupDest, groupRot, selection.Count * lastPerUnitWidth);
            ProcessDestinations(destinations);

            // Unreachable points and points outside the Blue deployment area are skipped without
            // feedback, so those platoons stay where they were.
            foreach (var d in destinations.Where(static d => d.isReachable && DeployUtils.IsWithinDeploymentArea(d.point, eSides.Blue)))
            {
                if (mcp.isRotationSet)
                {
                    DeployPlatoon(d.plt, d.point, mcp.rotation);
                }
                else
                {
                    DeployPlatoon(d.plt, d.point);
                }
            }
        }

        public static void ProcessDestinations(List<PltDestination> destinations)
        {
            for (int i = 0; i < destinations.Count; i++)
            {
                PltDestination destination = destinations[i];
                // Helicopters keep their raw point, because they are not checked against the land
                // navmesh.
                if (!destination.plt.parameters.isHelicopter)
                {
                    // For non-helicopters check whether the point exists in navmesh, project it there if yes.
                    if (UNavMeshManager.active.TryGetPosition(destination.point, out Vector3 hit, 150f, eNavQueryType.Land))
                    {
                        destination.point = hit;
                    }
                    else
                    {
                        destination.isReachable = false; // withdraw from the list
                    }
                }
            }
        }

        public static void DeployPlatoon(PlatoonCore plt, Vector3 point)
        {
            // Without an explicit rotation the platoon keeps its current facing.
            DeployPlatoon(plt, point, plt.rotation);
        }

        public static void DeployPlatoon(PlatoonCore plt, Vector3 point, Quaternion rot)
        {
            plt.Teleport(point, rot);
            if (GameController.active.gmSetup.autoEntrenchOnDeployment)
            {
                plt.trench.SetProtectionLevel(eTrenchState.Prepared, true);
                if (plt.isCompany)
                {
                    // A company's subordinate platoons are entrenched along with the leader.
                    plt.leaderModule.slavePlts.ForEach(static s => s.trench.SetProtectionLevel(eTrenchState.Prepared, true));
                }
            }
        }

        public override bool IsMapClickAllowed()
        {
            if (!CursorData.active.isInPlayField)
            {
                return false;
            }

            if (!DeployUtils.IsWithinDeploymentArea(CursorData.active.terrainPosition, eSides.Blue))
            {
                return false;
            }

            return true;
        }
    }
}
