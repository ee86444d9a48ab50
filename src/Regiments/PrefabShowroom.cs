/*
 * Spawns arbitrary prefabs into a showroom grid at scene setup, scaling each by upscale and
 * optionally zeroing child local rotations. The GetOffset override lifts every slot by yOffset.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen.Regiments
{
    using InstancedDrawers;

    [RequireComponent(typeof(IndependentDrawPermissionsController))]
    public class PrefabShowroom : ShowroomBase
    {
        public List<GameObject> prefabs;
        public float yOffset = 3;
        public float upscale = 1;
        public bool nullRots;

        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();
            Reload();
        }

        protected override void Reload()
        {
            Clear();

            spawnedRigs = new List<GameObject>();

            // The row count rounds up, and the inner break ends the last, partial row.
            int rows = Mathf.CeilToInt((float)prefabs.Count / objsPerRow);
            int prefabInd = 0;
            for (int r = 0; r < rows; r++)
            {
                for (int c = 0; c < objsPerRow; c++)
                {
                    if (prefabInd >= prefabs.Count)
                        break;
                    Spawn(prefabs[prefabInd], r, c);

                    prefabInd++;
                }
            }
        }

        private void Spawn(GameObject prefab, int row, int col)
        {
            GameObject go = SpawnTemplate(prefab, row, col);
            // Multiplies the spawned object's existing scale, so a prefab scaled 2 with an upscale
            // of 1.5 ends at 3.
            go.transform.localScale = go.transform.localScale * upscale;
            if (nullRots)
                go.transform.GetAllChildren().ForEach(c => c.transform.localRotation = Quaternion.identity);
            go.SetActive(true);
        }

        protected override Vector3 GetOffset(int row, int col)
        {
            return base.GetOffset(row, col) + Vector3.up * yOffset;
        }

        protected void OnDrawGizmos()
        {
            // No label or gizmos are drawn while the list is null or empty.
            if (prefabs.IsNullOrEmpty())
                return;

            GizmoText.DrawText("PrefabShowroom", transform.position, Color.white);

            DrawGizmos(prefabs.Count);
        }
    }
}
