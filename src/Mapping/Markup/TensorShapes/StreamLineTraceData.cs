/*
 * Mutable state of one streamline trace over a boundary shape. It holds pending seeds, a history
 * of used seeds, all traced segments in a list and in an R-tree, one path per added batch of
 * segments, and termination reasons.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using meldefen.Math3d;

namespace meldefen.Mapping.Markup.TensorShapes
{
    public class StreamlineTraceData
    {
        public MShape               boundary                    { get; protected set; }
        public List<Seed>           seeds                       { get; protected set; }
        public RTree<MSegment>      segTree                     { get; protected set; }
        public List<MSegment>       segments                    { get; protected set; }
        public List<MPath>          paths                       { get; protected set; }
        public List<Seed>           seedHistory                 { get; protected set; }

        public StreamlineTraceTerminations
                                    terminations                { get; protected set; }



        public StreamlineTraceData(MShape boundary, int seedCount)
        {
            this.boundary = boundary;
            this.segments = new List<MSegment>();
            this.paths = new List<MPath>();
            this.segTree = new RTree<MSegment>();
            this.seeds = GenerateSeeds(seedCount);
            this.seedHistory = new List<Seed>();
            this.terminations = new StreamlineTraceTerminations();
        }

        private List<Seed> GenerateSeeds(int count)
        {
            Bounds bound = this.boundary.bounds;
            // The grid step is 1/100 of the larger bound side; for example, 2000 by 500 bounds
            // give step 20, so 100 by 25 steps.
            float step = bound.size._Max() / 100;
            RegularGrid grid = new RegularGrid(bound, step, step);
            List<Vector3> scatDensePoints = grid.GetNodesFlat();
            scatDensePoints = Filter.FilterPoints(scatDensePoints, this.boundary, Filter.eFiltrationType.KeepIn);

            scatDensePoints.Shuffle();
            // The request is capped at the number of inside nodes, so fewer seeds than asked for
            // can come back.
            count = Mathf.Min(count, scatDensePoints.Count);

            return scatDensePoints.Take(count).Select((p) => new Seed(p, true)).ToList();
        }

        public void RemoveSeed(Seed seed)
        {
            // Equality is by position, so this removes the first seed at that spot; history
            // records the seed even if nothing was removed.
            this.seeds.Remove(seed);
            this.seedHistory.Add(seed);
        }

        public void AddSegments(List<MSegment> segments)
        {
            segments.ForEach((s) => this.segTree.Add(s.bounds, s));
            this.segments.AddRange(segments);

            // Each call adds exactly one path. The batch must be non-empty and chained, because
            // only the first start and every end are used.
            this.paths.Add(SewLocalSegments(segments));
        }

        private MPath SewLocalSegments(List<MSegment> segments)
        {
            MPath path = new MPath();
            path.Add(segments[0].start);
            segments.ForEach((s) => path.Add(s.end));
            return path;
        }
    }
}
