/*
 * Places objects along paths at randomly varied spacing. Distribute walks every path in turn, and
 * DistributeAlongPath samples a point at each distance. ProcessPoint jitters that point by
 * scatter, picks a random distributable and records a transform scaled by that object's size.
 * Rotation follows the segment when rotateAlongPath is set; otherwise it comes from the base
 * class.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Mapping.PropAreaConstruction
{
    public class ByPathDistributor: DistributorBase, IDistributor
    {
        protected FloatRange pathStep;
        protected float scatter;
        protected List<MPath> paths;

        public bool rotateAlongPath = false;

        public ByPathDistributor(List<MPath> paths, List<IDistributable> distribParameter, FloatRange pathStep, // distribution
                                    float scatter, IValidator validator = null) // misc
        {
            this.validator = validator;
            this.distributables = distribParameter;
            this.pathStep = pathStep;
            this.scatter = scatter;
            this.paths = paths;
        }

        public List<DistributorResult> Distribute()
        {
            InitResultsList();
            foreach (var path in paths)
            {
                DistributeAlongPath(path);
            }
            return distribResults;
        }

        protected virtual void DistributeAlongPath(MPath path)
        {
            var walker = new MPathWalker(path);
            var length = path.length;
            var rd = 0f;
            // The point is taken at the current distance before the step is added. The first
            // object therefore sits at the path start, and the last one lies short of length.
            // Example: length 10 with steps of 3 gives points at 0, 3, 6 and 9. A zero-length path
            // gets no points.
            while (rd < length)
            {
                var p = walker.Walk(rd, out MSegData segData);
                rd = rd + pathStep.randomValue;
                ProcessPoint(p, rotateAlongPath? segData.rot : GetRotation());
            }
        }

        protected virtual void ProcessPoint(Vector3 point, Quaternion rot)
        {
            var p = point.RandomizePosition(scatter, scatter);
            var distrib = GetRandomObject();

            AddTRS(distrib, Matrix4x4.TRS(p, rot, distrib.distribSize));
        }
    }
}
