// Stand-in for UnityEngine.AI (NavMesh and friends): nothing is baked. Every point lies on the
// mesh (SamplePosition returns the point it is given), paths are the straight segment and
// raycasts meet no edge; the build calls keep their inputs only.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }
    public enum NavMeshBuildSourceShape { Mesh, Terrain, Box, Sphere, Capsule, ModifierBox }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public bool hit { get; set; }
    }

    public struct NavMeshQueryFilter
    {
        float[] m_costs;
        public int areaMask { get; set; }
        public int agentTypeID { get; set; }
        public void SetAreaCost(int areaIndex, float cost)
        {
            if (m_costs == null) m_costs = Enumerable.Repeat(1f, 32).ToArray();
            m_costs[areaIndex] = cost;
        }
    }

    public sealed partial class NavMeshPath
    {
        internal Vector3[] m_corners = new Vector3[0];
        public Vector3[] corners => (Vector3[])m_corners.Clone();
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
    }

    public sealed partial class NavMeshData : Object { }

    public struct NavMeshDataInstance
    {
        internal NavMeshData data;
    }

    public struct NavMeshBuildSource
    {
        public Matrix4x4 transform { get; set; }
        public Vector3 size { get; set; }
        public NavMeshBuildSourceShape shape { get; set; }
        public int area { get; set; }
        public Object sourceObject { get; set; }
    }

    public struct NavMeshBuildSettings
    {
        public int agentTypeID { get; set; }
        public float agentRadius { get; set; }
        public float agentHeight { get; set; }
        public float agentSlope { get; set; }
        public float agentClimb { get; set; }
        public float minRegionArea { get; set; }
        public bool overrideVoxelSize { get; set; }
        public float voxelSize { get; set; }
    }

    public static partial class NavMeshBuilder
    {
        /// <summary>
        /// Settings and sources are discarded and the returned data is empty, whereas Unity bakes a
        /// navigation mesh from the sources here.
        /// </summary>
        public static NavMeshData BuildNavMeshData(NavMeshBuildSettings buildSettings, List<NavMeshBuildSource> sources, Bounds localBounds, Vector3 position, Quaternion rotation)
            => new NavMeshData();
        /// <summary>
        /// Reports itself finished at once with nothing updated, whereas in Unity the update runs
        /// over later frames.
        /// </summary>
        public static AsyncOperation UpdateNavMeshDataAsync(NavMeshData data, NavMeshBuildSettings buildSettings, List<NavMeshBuildSource> sources, Bounds localBounds)
            => new AsyncOperation { isDone = true, progress = 1f };
    }

    public static partial class NavMesh
    {
        public const int AllAreas = -1;
        internal static readonly List<NavMeshData> s_data = new List<NavMeshData>();
        static readonly float[] s_costs = Enumerable.Repeat(1f, 32).ToArray();

        public static NavMeshDataInstance AddNavMeshData(NavMeshData navMeshData)
        {
            s_data.Add(navMeshData);
            return new NavMeshDataInstance { data = navMeshData };
        }
        public static void RemoveAllNavMeshData() => s_data.Clear();
        /// <summary>
        /// The stored costs are never read, so they change no path, whereas Unity weights
        /// pathfinding by area cost.
        /// </summary>
        public static void SetAreaCost(int areaIndex, float cost) => s_costs[areaIndex] = cost;

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition, hit = true };
            return true;
        }
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, NavMeshQueryFilter filter)
            => SamplePosition(sourcePosition, out hit, maxDistance, filter.areaMask);

        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, NavMeshQueryFilter filter, NavMeshPath path)
        {
            path.m_corners = new[] { sourcePosition, targetPosition };
            path.status = NavMeshPathStatus.PathComplete;
            return true;
        }

        // No edge lies between two points: the ray reaches its target unblocked.
        public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int areaMask)
        {
            hit = new NavMeshHit { position = targetPosition, hit = false };
            return false;
        }

        // An unbaked mesh has no edges.
        public static bool FindClosestEdge(Vector3 sourcePosition, out NavMeshHit hit, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition, hit = false };
            return false;
        }
    }
}
