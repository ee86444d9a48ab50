/*
 * Base for scene showrooms that place copies of templates on a grid of rows and columns at a
 * shared yaw. Subclasses implement Reload, which runs on scene setup. They call SpawnTemplate to
 * instantiate each object at the slot given by GetOffset and record it, so Clear can destroy it on
 * the next reload. DrawGizmos previews the same grid for a given count.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

namespace meldefen.Regiments
{
    public abstract class ShowroomBase : SceneBehaviour
    {
        [BoxGroup("Positioning")]
        public float yRot = 33f;
        [BoxGroup("Positioning")]
        public float xSpace = 5f;
        [BoxGroup("Positioning")]
        public float zSpace = 10f;
        [BoxGroup("Positioning")]
        public int objsPerRow = 10;

        /// <summary>
        /// Must be assigned by the subclass before SpawnTemplate runs, since SpawnTemplate adds
        /// every model to it.
        /// </summary>
        protected List<GameObject> spawnedRigs;

        protected abstract void Reload();

        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();
            Reload();
        }

        protected virtual void Clear()
        {
            // Cleanup previously spawned visuals
            if (spawnedRigs.IsNullOrEmpty() == false)
            {
                for (int i = 0; i < spawnedRigs.Count; i++)
                {
                    Destroy(spawnedRigs[i]);
                }

                spawnedRigs.Clear();
            }
        }

        protected virtual GameObject SpawnTemplate(GameObject template, int row, int col)
        {
            Vector3 pos = transform.position + GetOffset(row, col);

            // Instance the new model
            GameObject model = Instantiate(template, transform);
            model.transform.position = pos;
            model.transform.rotation = Quaternion.Euler(0, yRot, 0);

            spawnedRigs.Add(model);

            return model;
        }

        protected virtual Vector3 GetOffset(int row, int col)
        {
            // Grid slot along world axes. Example: row 2, column 3 with the default spacing gives
            // (15, 0, 20).
            return Vector3.forward * row * zSpace + Vector3.right * col * xSpace;
        }

        protected virtual void DrawGizmos(int count)
        {
            // Splits into rows by objsPerRow, the same field UnitShowroom uses when spawning, so
            // the circles match the spawned slots.
            int rowCount = Mathf.CeilToInt((float)count / (float)objsPerRow);

            int i = 0;

            for (int r = 0; r < rowCount; r++)
            {
                for (int c = 0; c < objsPerRow; c++)
                {
                    if (i >= count) { break; }

                    i++;

                    Vector3 pos = transform.position + GetOffset(r, c);

                    Visualizer.primitives(eVisType.Gizmo).Circle(pos, Color.green, 1f);
                    // The ray turns the showroom's own forward by yRot, while spawned objects use
                    // yRot in world space, so the two agree only when the showroom is unrotated.
                    Visualizer.primitives(eVisType.Gizmo).Ray(pos, Quaternion.Euler(0, yRot, 0) * transform.forward * 5f, Color.green);
                }
            }
        }        
    }
}
