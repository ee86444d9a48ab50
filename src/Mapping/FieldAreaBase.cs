/*
 * Builds farm field geometry. SubdivideShapes cuts each source shape into plots, first in strips
 * along its longest edge and then across them, and keeps a FieldData entry for every plot it
 * outputs. The other methods turn those plots and dividers into meshes and scene objects.
 * Subclasses choose which shapes go in and whether subdivision runs. The field-mesh and
 * divider-mesh methods each build their own constructor per call, so they share no state.
 */
using System;
using System.Collections.Generic;
using MoreLinq;
using UnityEngine;
using meldefen.Math3d;
using meldefen.Meshing;

// Field areas are a pattern of rectangular or roughly rectangular field areas.
// Field areas do not have navmeshes.
namespace meldefen.Mapping
{
    public abstract class FieldAreaBase : AreaBase
    {
        /// <summary>
        /// Read only by subclasses, which pick a shape processor that keeps or leaves out hill
        /// tops.
        /// </summary>
        public bool allowShapesOnHillTop = true;

        /// <summary>
        /// The plot and FieldData outputs stay parallel: every time a plot is added to
        /// subDivShapes, exactly one FieldData is added to fds in the same order. Divider shapes
        /// and divider strips from both passes are collected separately and have no FieldData.
        /// </summary>
        protected virtual void SubdivideShapes(
            List<MShape> mShapes, 
            FloatRange subdivX, FloatRange subdivZ, FloatRange dividerWidth, // params
            out List<MShape> subDivShapes, out List<MShape> dividerShapes, out List<MPath> dividerStrips, out List<FieldData> fds //outputs
            )
        {
            subDivShapes = new List<MShape>();
            dividerShapes = new List<MShape>();
            dividerStrips = new List<MPath>();
            fds = new List<FieldData>();

            for (int i = 0, l = mShapes.Count; i < l; i++)
            {
                var mShape = mShapes[i];

                // The major rotation looks along the longest boundary segment, so the first pass
                // cuts strips aligned with the shape's dominant edge.
                var majorRot = FieldAreaUtils.GetMajorRotation(mShape);

                //2nd subdiv in orthogonal orientation
                var minorRot = Quaternion.Euler(0, majorRot.eulerAngles.y + 90, 0);

                // A shape is kept whole if its area is under 20000 or either bounds side is under
                // 250. For example, a 300 x 100 shape stops here because its z size of 100 is
                // under 250, even though its area is 30000.
                if (mShape.GetSurfaceArea() < 20000 || mShape.bounds.size.x < 250 || mShape.bounds.size.z < 250)
                {
                    subDivShapes.Add(mShape);

                    // The first FieldData value is the yaw as a fraction of a full turn.
                    // eulerAngles.y lies in [0, 360), so the value lies in [0, 1).
                    fds.Add(new FieldData((majorRot.eulerAngles.y/360), UnityEngine.Random.value, UnityEngine.Random.value));
                }
                else
                {
                    List<MShape> subDivShapes2, dividerShapes2;
                    List<MPath> dividerStrips2;

                    // First pass: strips along majorRot, spaced by subdivX. The segment length
                    // 1000 is fixed.
                    FieldAreaUtils.SubdivideStep(
                        mShape, majorRot, 
                        subdivX, dividerWidth, 1000, 
                        out subDivShapes2, out dividerShapes2, out dividerStrips2);

                    dividerShapes.AddRange(dividerShapes2);
                    dividerStrips.AddRange(dividerStrips2);

                    foreach (var mShape2 in subDivShapes2)
                    {
                        // The same size test is applied to every piece, so only large pieces get
                        // the second, cross-wise pass.
                        if (mShape2.GetSurfaceArea() < 20000 || mShape2.bounds.size.x < 250 || mShape2.bounds.size.z < 250)
                        {
                            subDivShapes.Add(mShape2);

                            fds.Add(new FieldData((majorRot.eulerAngles.y/360), UnityEngine.Random.value, UnityEngine.Random.value));
                            continue;
                        }
                        else
                        {
                            List<MShape> subDivShapes3, dividerShapes3;
                            List<MPath> dividerStrips3;

                            // Second pass across the first, spaced by subdivZ. All of its pieces
                            // are kept, whatever their size.
                            FieldAreaUtils.SubdivideStep(
                                mShape2, minorRot, 
                                subdivZ, dividerWidth, 1000, 
                                out subDivShapes3, out dividerShapes3, out dividerStrips3);

                            subDivShapes.AddRange(subDivShapes3);
                            dividerShapes.AddRange(dividerShapes3);
                            dividerStrips.AddRange(dividerStrips3);

                            for(int j=0; j < subDivShapes3.Count; ++j)
                            {
                                var mShape3 = subDivShapes3[j];

                                // This value depends on position rather than randomness. For a
                                // center at (37.5, 60): 37.5/15 = 2.5, 60/25 = 2.4, the sum is
                                // 4.9, and 4.9 % 1 gives 0.9.
                                float fraction = (Mathf.Abs(mShape3.bounds.center.x)/15f + Mathf.Abs(mShape3.bounds.center.z)/25f)%1;
                                // The integer Random.Range(0, 4) yields 0 to 3, so the plot turns
                                // by a multiple of 90 degrees from minorRot. With minorRot at 90
                                // this gives 90, 180, 270 or 360, which is 0.25 to 1.0 after the
                                // division by 360.
                                float rot = (minorRot.eulerAngles.y + UnityEngine.Random.Range(0, 4) * 90);

                                fds.Add(new FieldData((rot/360), fraction, UnityEngine.Random.value));
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// The FieldData list is loaded into the constructor before the shapes. Callers pass one
        /// entry per shape in the same order, as SubdivideShapes or FieldData.GetFieldDatas produce
        /// them.
        /// </summary>
        protected virtual List<Mesh> MakeFieldMeshes(List<MShape> shapes, List<FieldData> fieldDatas, float blendOffset)
        {
            var meshBuilder = new FieldAreaConstructor();

            meshBuilder.SetBlendIterations(blendOffset, 1);
            meshBuilder.uvCoordsByMaxBounds = true;

            meshBuilder.fieldDatas.AddRange(fieldDatas);

            meshBuilder.AddShapes(shapes);

            return meshBuilder.Generate();
        }

        /// <summary>
        /// Same as MakeFieldMeshes, but a regular grid of points at SceneFarscape.geoStep spacing
        /// is added inside the shapes. Each generated mesh is then passed to SceneFarscape's
        /// AlignVertices.
        /// </summary>
        protected virtual List<Mesh> MakeFarFieldMeshes(List<MShape> shapes, List<FieldData> fieldDatas, float blendOffset)
        {
            var meshBuilder = new FieldAreaConstructor();

            meshBuilder.SetBlendIterations(blendOffset, 1);
            meshBuilder.uvCoordsByMaxBounds = true;

            meshBuilder.fieldDatas.AddRange(fieldDatas);

            meshBuilder.AddCustomGeoPoints(Queries.GetRegularPointsInShape(shapes, SceneFarscape.geoStep, SceneFarscape.geoStep));
            meshBuilder.AddShapes(shapes);

            var meshes = meshBuilder.Generate();

            foreach (var mesh in meshes)
            {
                SceneFarscape.active.AlignVertices(mesh);
            }

            return meshes;
        }

        /// <summary>
        /// Returns renderer objects on the terrain layer with fieldMat, followed by drape objects
        /// built from the same meshes with drapeMat.
        /// </summary>
        protected virtual List<GameObject> MakeFields(Material fieldMat, Material drapeMat, List<Mesh> meshes)
        {
            var fieldObjs = new List<GameObject>();

            var mog = new MeshObjectGenerator(prefix + "Mesh" + fieldMat.name, GLOBALS.LAYER_TERRAIN_BIT_OFFSET, meshes, fieldMat);
            fieldObjs.AddRange(mog.Generate(MeshObjectGenerator.mogType.Renderer, true));

            var fieldDraped = AreaUtils.GenerateDrape(prefix, meshes, drapeMat);
            fieldObjs.AddRange(fieldDraped);

            return fieldObjs;
        }
        
        protected virtual List<Mesh> MakeDividerMeshes(List<MShape> shapes, float blendOffset)
        {
            var meshBuilder = new MeshAreaConstructor();
            // The blend offset is negated here, the opposite sign from the one the field meshes
            // receive.
            meshBuilder.SetBlendIterations(-blendOffset, 1);
            meshBuilder.uvCoordsByMaxBounds = true;
            meshBuilder.AddShapes(shapes);

            return meshBuilder.Generate();
        }

        /// <summary>
        /// Same pattern as MakeFields: renderer objects on the terrain layer, then drape objects
        /// from the same meshes.
        /// </summary>
        protected virtual List<GameObject> MakeDividers(List<Mesh> meshes, Material dividerMat, Material dividerDrapeMat)
        {
            var dividerObjs = new List<GameObject>();
            var mog = new MeshObjectGenerator(prefix + "DividerMesh" + dividerMat.name, GLOBALS.LAYER_TERRAIN_BIT_OFFSET, meshes, dividerMat);
            dividerObjs.AddRange(mog.Generate(MeshObjectGenerator.mogType.Renderer, true));

            var dividerDraped = AreaUtils.GenerateDrape(prefix, meshes, dividerDrapeMat);
            dividerObjs.AddRange(dividerDraped);

            return dividerObjs;
        }
    }
}
