/*
 * Lays out a list of prop definitions in rows so they can be inspected side by side. Each prop is
 * spawned as a child object that renders through a prop array at a shared yaw. Reload clears
 * earlier spawns, then walks the list row by row. It advances an x offset by each prop's width
 * plus spacing, and starts a new row along z after a fixed count. OnDrawGizmos repeats the same
 * walk to mark each slot with a point without spawning anything. Reload runs on scene setup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using meldefen.Mapping.PropAreaConstruction;

namespace meldefen.Regiments
{
    public class PropShowroom : SceneBehaviour
    {        
        [BoxGroup("Props")]
        public float yRot = 33f;
        [BoxGroup("Props")]
        public List<MultiPropParameters> props;
        protected List<GameObject> spawnedProps;

        /// <summary>
        /// Spacing comes from these overridable properties, not inspector fields: 5 units between
        /// props, 40 between rows, 15 props per row.
        /// </summary>
        protected virtual float xSpace { get { return 5f; } }
        protected virtual float zSpace { get { return 40f; } }
        protected virtual int propPerRow { get { return 15; } }

        protected override void OnSceneSetUp()
        {
            base.OnSceneSetUp();
            Reload();
        }

        protected virtual void Reload()
        {
            Clear();

            spawnedProps = new List<GameObject>();

            // Example: 32 props at 15 per row give ceil(32/15) = 3 rows, the last holding 2.
            int rowCount = Mathf.CeilToInt((float)props.Count / (float)propPerRow);

            int propI = 0;
            Vector3 offset = Vector3.zero;

            for (int r = 0; r < rowCount; r++)
            {
                for (int pC = 0; pC < propPerRow; pC++)
                {
                    if (propI >= props.Count) { break; }
                    // A null entry uses up one of the row's slots but does not advance the offset,
                    // so that row ends with one fewer prop.
                    if (props[propI] == null) { propI++; continue; }

                    // The offset moves before spawning, so even a row's first prop sits at
                    // distribSize.x + xSpace rather than at zero. Example: widths 2 and 3 place
                    // props at x = 7 and x = 15.
                    offset += Vector3.right * (props[propI].distribSize.x + xSpace);

                    SpawnProp(props[propI], ref offset);

                    propI++;
                }

                // Resets x and steps forward by a constant row spacing that does not depend on
                // prop depth.
                offset.x = 0f;
                offset += Vector3.forward * zSpace;
            }
        }

        protected virtual void Clear()
        {
            // Cleanup previously spawned visuals
            if (spawnedProps.IsNullOrEmpty() == false)
            {
                for (int i = 0; i < spawnedProps.Count; i++)
                {
                    Destroy(spawnedProps[i]);
                }

                spawnedProps.Clear();
            }
        }

        protected virtual GameObject SpawnProp(MultiPropParameters prop, ref Vector3 offset)
        {
            // The offset is added along world axes, so rotating the showroom object does not
            // rotate the layout.
            Vector3 pos = transform.position + offset;
            Quaternion rot = Quaternion.Euler(0, yRot, 0);

            var go = new GameObject(prop.name);
            go.transform.SetParent(transform);

            var rend = go.AddComponent<MapPropArray>();
            // The prop array gets a single TRS matrix that combines the position, the shared yaw
            // and the prop's visualSize as scale.
            rend.SetChunkable(prop, Matrix4x4.TRS(pos, rot, prop.visualSize).AsList());

            spawnedProps.Add(go);

            return go;
        }

        protected void OnDrawGizmos()
        {
            GizmoText.DrawText("PropShowroom", transform.position, Color.white, fontSize: 12);

            // Unlike Reload, this returns early when the list is null or empty.
            if (props.IsNullOrEmpty()) { return; }
  
            int rowCount = Mathf.CeilToInt((float)props.Count / (float)propPerRow);

            int propI = 0;
            Vector3 offset = Vector3.zero;

            for (int r = 0; r < rowCount; r++)
            {
                for (int pC = 0; pC < propPerRow; pC++)
                {
                    if (propI >= props.Count) { break; }
                    // A null entry is skipped here without moving the offset, as it is in Reload.
                    if (props[propI] == null) { propI++; continue; }

                    offset += Vector3.right * (props[propI].distribSize.x + xSpace);

                    Visualizer.primitives(eVisType.Gizmo).Point(transform.position + offset, Color.grey, 5f);

                    propI++;
                }

                offset.x = 0f;
                offset += Vector3.forward * zSpace;
            }
        }
    }
}
