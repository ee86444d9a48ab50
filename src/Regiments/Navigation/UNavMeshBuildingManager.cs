/*
 * Scene singleton that is reached through active, plus the "PathfindingNav" ID string.
 */
using UnityEngine;

namespace meldefen.Regiments.Navigation
{
    public class UNavMeshBuildingManager : MonoBehaviour
    {
        public const string pathNavId = "PathfindingNav";

        private static SceneSingletonAccessor<UNavMeshBuildingManager> ia = new SceneSingletonAccessor<UNavMeshBuildingManager>(false);
        public static UNavMeshBuildingManager active => ia.instance;
    }
}
