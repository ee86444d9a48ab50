/*
 * Extracts meshes from a source model through a UnitMeshBaker and attaches them as
 * UnitPartRenderer components on the matching objects of a rigged copy. Each registered UPRSetup
 * (material, submesh, outline and motion-pass flags) yields one renderer per baked mesh, so setups
 * must be added with AddUPRSetup before any bake call; with none registered, bakes add nothing.
 * Objects that share an identical mesh share one renderer holding one transform per object, which
 * BakePartsSeparately and BakeWheelsEfficiently use to reduce the number of renderers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using meldefen.Meshing;
using meldefen.Regiments;
using meldefen.Regiments.InstancedDrawers;

namespace meldefen.Regiments.Units.Rigging {
    public class RenderingBaker {
        protected GameObject sourceObject;
        protected GameObject riggedObject;
        public UnitMeshBaker meshBaker { get; protected set; }
        protected List<UPRSetup> setups;

        public RenderingBaker(GameObject sourceObject, GameObject riggedObject, UnitMeshBaker meshBaker) {
            this.meshBaker = meshBaker;
            this.sourceObject = sourceObject;
            this.riggedObject = riggedObject;
            this.setups = new List<UPRSetup>();
        }
        public RenderingBaker(GameObject sourceObject, GameObject riggedObject) : this(sourceObject, riggedObject, new UnitMeshBaker(sourceObject)) { }

        public void AddUPRSetup(UPRSetup uprSetup) {
            setups.Add(uprSetup);
        }

        public List<UnitPartRenderer> BakeByTemplate(string combinedPartName, params ModelPart[] partsToBake) {
            // Uses the first requested part as the target, so an empty partsToBake throws
            // IndexOutOfRangeException.
            return BakeByTemplate(combinedPartName, partsToBake[0], partsToBake);
        }
        public List<UnitPartRenderer> BakeByTemplate(string combinedPartName, ModelPart targetPart, params ModelPart[] partsToBake) {
            var targetRoot = ModelPart.FindGO(targetPart, riggedObject);
            // Null means the target is missing on the rigged object, while the empty list below
            // means the target exists but nothing was baked.
            if(targetRoot == null) return null;
            var mesh = meshBaker.BakeByTemplate(combinedPartName, targetPart, partsToBake);
            if(mesh == null) return new List<UnitPartRenderer>();
            return AddUPRs(mesh, targetRoot);
        }

        public List<UnitPartRenderer> BakePartsSeparately(params ModelPart[] partsToBake) {
            var uprs = new List<UnitPartRenderer>();
            foreach(var part in partsToBake) {
                var sourceGOs = ModelPart.FindGOs(part, sourceObject);
                var riggedGOs = ModelPart.FindGOs(part, riggedObject);
                // Source and rigged objects are paired by index, so both searches must find the
                // parts in the same order as well as the same count.
                if(sourceGOs.Count != riggedGOs.Count) throw new UnityException(string.Format("RenderingBaker Exception: Source ({0}) and Target ({1}) GO counts don't match for {2} at {3}", sourceGOs.Count, riggedGOs.Count, part.target, riggedObject.name));

                List<SepBakeData> sepBakeDatas = new List<SepBakeData>();
                for(int i = 0; i < sourceGOs.Count; i++) {
                    var sg = sourceGOs[i];
                    var mesh = meshBaker.BakePart(sg, part);
                    // A source part that yields no mesh is skipped, and its rigged counterpart
                    // gets no renderer.
                    if(mesh == null) continue;
                    // Groups objects whose baked meshes are equal: four identical wheels make one
                    // SepBakeData with four targets, so each setup gets one renderer drawing four
                    // transforms.
                    var sbd = sepBakeDatas.Find(data => data.mesh.MeshesEqual(mesh));
                    if(sbd == null) {
                        sbd = new SepBakeData(mesh);
                        sepBakeDatas.Add(sbd);
                    }
                    sbd.targetObjects.Add(riggedGOs[i]);
                    
                }

                foreach(var sbd in sepBakeDatas) {
                    uprs.AddRange(AddUPRs(sbd.mesh, sbd.targetObjects));
                }
            }
            return uprs;
        }

        protected List<UnitPartRenderer> AddUPRs(Mesh mesh, GameObject gos) {
            return AddUPRs(mesh, gos.AsList());
        }

        protected List<UnitPartRenderer> AddUPRs(Mesh mesh, List<GameObject> gos) {
            var uprs = new List<UnitPartRenderer>();
            foreach(var setup in setups) {
                // Every renderer is added to the first object of the list and the others only add
                // their transforms, so an empty list throws from First() when any setup exists.
                var upr = gos.First().AddComponent<UnitPartRenderer>();
                var drawPerms = setup.GetDrawPermissions();
                upr.Init(drawPerms, setup.isOutline ? 16 : 8, mesh, setup.mat, setup.subMeshID, setup.doMotionPass);
                foreach(var go in gos) upr.AddTRS(go.transform);
                uprs.Add(upr);
            }
            return uprs;
        }

        public List<UnitPartRenderer> BakeWheelsEfficiently(UnitLandMPSVisualRig visualRig) {
            var uprs = new List<UnitPartRenderer>();
            var sourceGOs = ModelPart.FindGOs(ModelPart.wheel, sourceObject);
            var riggedGOs = ModelPart.FindGOs(ModelPart.wheel, riggedObject);
            
            // Both lists must hold wheels, because the branches below index into the side lists
            // directly.
            if(sourceGOs.Count == 0 || riggedGOs.Count == 0) return uprs;

            var comp = StringComparison.OrdinalIgnoreCase;
            // Sides are chosen by case-insensitive name matches; a wheel whose name has neither
            // side pattern gets no renderer.
            var riggedLeftGOs = riggedGOs.FindAll(go => go.name.Contains("wheel_l", comp) || go.name.Contains("wheels_l", comp));
            var riggedRightGOs = riggedGOs.FindAll(go => go.name.Contains("wheel_r", comp) || go.name.Contains("wheels_r", comp));
            var sourceLeftGOs = sourceGOs.FindAll(go => go.name.Contains("wheel_l", comp) || go.name.Contains("wheels_l", comp));
            var sourceRightGOs = sourceGOs.FindAll(go => go.name.Contains("wheel_r", comp) || go.name.Contains("wheels_r", comp));

            // Counted from the source left wheels but also used as the bound for the rigged lists,
            // so every side list needs at least this many entries in matching order.
            int wheelsPerSection = sourceLeftGOs.Count;
            if(visualRig.wheeled_allWheelsAreSame && visualRig.chassisType != UnitLandMPSVisualRig.eChassisType.Jeep) {
                //If all the wheels are the same, it means that we can just bake 1 mesh per side, rather than re-use 2/3 of the meshes for no reason.
                var leftMesh = meshBaker.BakePart(sourceLeftGOs[0], ModelPart.wheel);
                var rightMesh = meshBaker.BakePart(sourceRightGOs[0], ModelPart.wheel);
                uprs.AddRange(AddUPRs(leftMesh, riggedLeftGOs));
                uprs.AddRange(AddUPRs(rightMesh, riggedRightGOs));
            } else {
                //If the wheels are different, then make all the front and rear wheels different and bake only 1 mesh for the middle wheels.
                //Can't use last ones because sometimes the trailers have 4 wheels, but double rear axle has 5 on one side :/
                var frontLeftMesh = meshBaker.BakePart(sourceLeftGOs[0], ModelPart.wheel);
                var frontRightMesh = meshBaker.BakePart(sourceRightGOs[0], ModelPart.wheel);
                uprs.AddRange(AddUPRs(frontLeftMesh, riggedLeftGOs[0]));
                uprs.AddRange(AddUPRs(frontRightMesh, riggedRightGOs[0]));

                var rearLeftMesh = meshBaker.BakePart(sourceLeftGOs.Last(), ModelPart.wheel);
                var rearRightMesh = meshBaker.BakePart(sourceRightGOs.Last(), ModelPart.wheel);
                uprs.AddRange(AddUPRs(rearLeftMesh, riggedLeftGOs.Last()));
                uprs.AddRange(AddUPRs(rearRightMesh, riggedRightGOs.Last()));

                if(wheelsPerSection > 2) {
                    var midLeftMesh = meshBaker.BakePart(sourceLeftGOs[1], ModelPart.wheel);
                    var midRightMesh = meshBaker.BakePart(sourceRightGOs[1], ModelPart.wheel);

                    var midLeftRiggedGOs = new List<GameObject>();
                    var midRightRiggedGOs = new List<GameObject>();
                    // With four wheels per side this takes indices 1 and 2, which share the mesh
                    // baked from source wheel 1.
                    for(int i = 1; i < wheelsPerSection - 1; i++) { //If we've come this far we know we have more than 2 wheels on each side
                        midLeftRiggedGOs.Add(riggedLeftGOs[i]); //But we might have more. Skip first and last
                        midRightRiggedGOs.Add(riggedRightGOs[i]);
                    }
                    uprs.AddRange(AddUPRs(midLeftMesh, midLeftRiggedGOs));
                    uprs.AddRange(AddUPRs(midRightMesh, midRightRiggedGOs));
                }
            }


            return uprs;
        }

        /// <summary>
        /// One baked mesh and the rigged objects that will draw it through a single renderer per
        /// setup.
        /// </summary>
        private class SepBakeData {
            public Mesh mesh;
            public List<GameObject> targetObjects;
            public SepBakeData(Mesh mesh) {
                this.mesh = mesh;
                targetObjects = new List<GameObject>();
            }
        }
    }
}
