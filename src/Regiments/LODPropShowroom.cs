/*
 * Lays out LODPropParameters as a grid of MapPropLODArray objects at scene setup, up to propPerRow
 * per row. Each prop gets one distribution matrix at its grid offset with rotation yRot.
 * ProcessTRSes rescales that matrix to the first LOD level's visual size, and the resulting object
 * is parented to the showroom. OnDrawGizmos repeats the same offset walk to mark where the props
 * will go.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen.Regiments
{
    using Mapping.PropAreaConstruction;

    public class LODPropShowroom : SceneBehaviour
    {
        public List<LODPropParameters> props;
        public float yRot = 33;

        protected List<GameObject> spawnedProps;

        /// <summary>
        /// The spacings and row width are virtual so subclasses can change the layout, and both
        /// Reload and OnDrawGizmos read them.
        /// </summary>
        protected virtual float xSpace { get { return 5; } }
        protected virtual float zSpace { get { return 40; } }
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

            int rows = Mathf.CeilToInt((float)props.Count / propPerRow);
            int prefabInd = 0;
            Vector3 offset = Vector3.zero;
            for (int r = 0; r < rows; r++)
            {
                for (int c = 0; c < propPerRow; c++)
                {
                    if (prefabInd >= props.Count)
                        break;
                    // The offset grows before spawning, so the first prop sits at size.x + xSpace
                    // rather than at zero. For example, sizes 10 and 20 give x = 15 and x = 40.
                    offset += Vector3.right * (props[prefabInd].distribSize.x + xSpace);
                    SpawnProp(props[prefabInd], ref offset);

                    prefabInd++;
                }
                // Each new row restarts x at zero and moves zSpace (40 by default) forward.
                offset.x = 0;
                offset += Vector3.forward * zSpace;
            }
        }

        protected virtual void Clear()
        {
            // Destroyed objects are also dropped from the list, so a second Clear does nothing.
            if (!spawnedProps.IsNullOrEmpty())
            {
                for (int i = 0; i < spawnedProps.Count; i++)
                    Destroy(spawnedProps[i]);
                spawnedProps.Clear();
            }
        }

        protected virtual GameObject SpawnProp(LODPropParameters prop, ref Vector3 offset)
        {
            Vector3 worldPos = transform.position + offset;
            Quaternion propRot = Quaternion.Euler(0, yRot, 0);
            GameObject result = new GameObject(prop.name);
            result.transform.SetParent(transform);
            MapPropLODArray lodArray = result.AddComponent<MapPropLODArray>();
            // The distribution matrix uses distribSize as its scale, and ProcessTRSes then
            // replaces that scale.
            List<Matrix4x4> distribs = ProcessTRSes(prop, Matrix4x4.TRS(worldPos, propRot, prop.distribSize).AsList());
            lodArray.SetMatrices(prop, distribs);
            spawnedProps.Add(result);

            return result;
        }

        protected virtual List<Matrix4x4> ProcessTRSes(LODPropParameters lodProp, List<Matrix4x4> distribTRSes)
        {
            // Only lodLevels[0] is read, so every prop needs at least one LOD level.
            return distribTRSes.Select(dTRS => Matrix4x4.TRS(dTRS._T(), dTRS._R(), lodProp.lodLevels[0].chunkable.visualSize)).ToList();
        }

        protected void OnDrawGizmos()
        {
            GizmoText.DrawText("PropShowroom", transform.position, Color.white);

            if (props.IsNullOrEmpty())
                return;

            int rows = Mathf.CeilToInt((float)props.Count / propPerRow);
            int prefabInd = 0;
            Vector3 offset = Vector3.zero;
            for (int r = 0; r < rows; r++)
            {
                for (int c = 0; c < propPerRow; c++)
                {
                    if (prefabInd >= props.Count)
                        break;
                    offset += Vector3.right * (props[prefabInd].distribSize.x + xSpace);
                    // The grey points mark the offsets Reload would use, so they line up with the
                    // spawned props.
                    Visualizer.primitives(eVisType.Gizmo).Point(transform.position + offset, Color.grey, 5f);
                    prefabInd++;

                }
                offset.x = 0;
                offset += Vector3.forward * zSpace;
            }
        }
    }
}
