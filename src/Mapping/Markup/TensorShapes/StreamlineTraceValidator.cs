/*
 * Decides, step by step, whether a streamline trace may continue. It rejects degenerate segments
 * and finds where a new segment hits the boundary, existing traced segments, its own trace or a
 * nearby vertex. It also vets and snaps seeds and cuts traces at a length limit. The class reads
 * the shared data's boundary, seed list and segment tree but never adds to them. Every rejection,
 * cut or snap is recorded as a position with a text label in data.terminations. Intersection
 * results come back as the segment clipped from its start to the hit point.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using meldefen.Math3d;

namespace meldefen.Mapping.Markup.TensorShapes
{
    public class StreamlineTraceValidator
    {
        StreamlineTracerConfig config;
        StreamlineTraceData data;

        public StreamlineTraceValidator(StreamlineTracerConfig config, StreamlineTraceData data)
        {
            this.config = config;
            this.data = data;
        }

        /// <summary>
        /// The checks run in order: same parent segment, reversal, then too short. The first
        /// failure logs and returns false.
        /// </summary>
        public bool IsValidSegment(MSegment segment, List<MSegment> locSegments)
        {
            MSegment prevSeg = locSegments.LastOrDefault();

            if (ReferenceEquals(segment, prevSeg)) // We're still in the same parent segment.
            {
                data.terminations.Add(segment.end, "Validity: Same");
                return false;
            }
            // Rejects when the dot product falls below -0.99, that is when the direction nearly
            // reverses the previous segment.
            if (prevSeg != null && MSegment.Dot(segment, prevSeg) + 1 < 0.01f)
            {
                data.terminations.Add(segment.end, "Validity: Inversion");
                return false;
            }
            // For example, with traceStep 2 and magnitudeLimit 0.1, segments of 0.2 or shorter
            // fail.
            if (segment.magnitude <= config.traceStep * config.magnitudeLimit)
            {
                data.terminations.Add(segment.end, "Validity: Low Magnitude");
                return false;
            }
            return true;
        }

        /// <summary>
        /// The first matching test wins, in this order: boundary, existing segments, own trace,
        /// vertex proximity. When nothing is hit, intSeg stays a zero-length segment at the origin.
        /// </summary>
        public bool IsIntersecting(MSegment segment, List<MSegment> locSegments, out MSegment intSeg)
        {
            intSeg = new MSegment(Vector3.zero, Vector3.zero);

            if (IsIntersectingBoundary(segment, out var intersection))
            {
                intSeg = ProcessIntersection(segment, intersection, "Intersection: Boundary");
                return true;
            }
            if (IsIntersecting(segment, out intersection))
            {
                intSeg = ProcessIntersection(segment, intersection, "Intersection: Existing Segment");
                return true;
            }
            if (IsLooped(segment, locSegments, out intersection))
            {
                intSeg = ProcessIntersection(segment, intersection, "Intersection: Self-Looped");
                return true;
            }
            if (IsInVertexProximity(segment, locSegments.Count, out intersection))
            {
                intSeg = ProcessIntersection(segment, intersection, "Intersection: Vertex Prox.");
                return true;
            }
            return false;
        }

        MSegment ProcessIntersection(MSegment segment, Vector3 intersection, string terminationHint)
        {
            // An intersection of exactly Vector3.zero is handled as a collinear overlap. The
            // segment start is logged and a zero-length segment is returned instead of a clipped
            // one.
            if (intersection == Vector3.zero)
            {
                data.terminations.Add(segment.start, "Collin. Overlap");
                return new MSegment(Vector3.zero, Vector3.zero);
            }
            data.terminations.Add(intersection, terminationHint);
            return new MSegment(segment.start, intersection);
        }

        public bool IsValidSeed(Seed seed)
        {
            // A seed must lie inside the boundary and be at least seedProximityLimit away, on XZ,
            // from every existing seed.
            if (!data.boundary.ContainsPoint(seed.pos))
            {
                data.terminations.Add(seed.pos, "Seed: Out of boundary");
                return false;
            }
            if (data.seeds.Exists(s => s.pos.XZDistTo(seed.pos) < config.seedProximityLimit))
            {
                data.terminations.Add(seed.pos, "Seed: Proximity");
                return false;
            }
            return true;
        }

        public bool TrySnapSeed(Vector3 seed, out Vector3 snapPos)
        {
            snapPos = Vector3.zero;
            // The query box has side seedProximityLimit on X and Z and zero height.
            Bounds bounds = new Bounds(seed, Vector3.one._XZ() * config.seedProximityLimit);
            var candidates = data.segTree.Intersects(bounds);

            for (int i = 0; i < candidates.Count; i++)
            {
                MSegment candidateSeg = candidates[i];
                // The first tree candidate within seedProximityLimit of the seed wins. The seed is
                // projected onto that segment.
                if (Queries.DistancePointToLineSegment(candidateSeg.start, candidateSeg.end, seed) < config.seedProximityLimit)
                {
                    snapPos = Queries.ProjectPointOnSegment(candidateSeg.start, candidateSeg.end, seed);

                    data.terminations.Add(seed, "Seed: SnapPos");

                    return true;
                }
            }
            return false;
        }

        public bool IsFinalSegment(MSegment segment, List<MSegment> locSegments, out Vector3 endCut)
        {
            // For example, with a limit of 100 and a total of 107, endCut lies 7 units back from
            // the segment end toward its start. MoveTowards never passes the start.
            float totalLength = locSegments.Sum(s => s.magnitude);
            endCut = Vector3.zero;

            if (totalLength >= config.segmentLengthBeforeSeed)
            {
                float overshoot = totalLength - config.segmentLengthBeforeSeed;
                endCut = Vector3.MoveTowards(segment.end, segment.start, overshoot);

                data.terminations.Add(endCut, "Length");
                return true;
            }
            return false;
        }

        public bool HasSideClearance(MSegment segment)
        {
            float sideClearance = config.sideClearance;

            Vector3 center = Vector3.Lerp(segment.start, segment.end, 0.5f);
            // Probes of length sideClearance run left and right from the segment midpoint. Either
            // one crossing an existing segment fails the check.
            MSegment segLeft = new MSegment(center, center + segment.vector.GetNormOrtoLeft() * sideClearance);
            if (IsIntersecting(segLeft, out var left))
            {
                return false;
            }

            MSegment segRight = new MSegment(center, center + segment.vector.GetNormOrtoRight() * sideClearance);
            if (IsIntersecting(segRight, out var right))
            {
                return false;
            }
            return true;
        }

        bool IsIntersectingBoundary(MSegment segment, out Vector3 intersection)
        {
            return Intersections.SegmentShapeIntersection(segment, data.boundary, out intersection);
        }

        /// <summary>
        /// Checks if a segement is intersecting another segment. Or rather the tip of it without the limit of eps.
        /// </summary>
        bool IsLooped(MSegment segment, List<MSegment> locSegs, out Vector3 intersection)
        {
            return IntersectionCheck(segment, locSegs, out intersection);
        }

        bool IsIntersecting(MSegment segment, out Vector3 intersection)
        {
            List<MSegment> candidateSegments = data.segTree.Intersects(segment.bounds);
            return IntersectionCheck(segment, candidateSegments, out intersection);
        }

        bool IntersectionCheck(MSegment segment, List<MSegment> checkSegs, out Vector3 intersection)
        {
            intersection = Vector3.zero;
            // The start is moved 0.0001 toward the end, so a segment that begins exactly at an
            // earlier segment's end is not counted as hitting it there.
            MSegment segmentGrowing = new MSegment(Vector3.MoveTowards(segment.start, segment.end, 0.0001f), segment.end);

            for (int i = 0; i < checkSegs.Count; i++)
            {
                if (Intersections.SegmentSegmentIntersection(checkSegs[i], segmentGrowing, out intersection, true))
                {
                    return true;
                }
            }
            return false;
        }

        bool IsInVertexProximity(MSegment segment, int locSegCount, out Vector3 vertex)
        {
            vertex = Vector3.zero;

            // Skipped until the trace has at least two local segments.
            if (locSegCount < 2)
            {
                return false;
            }


            Bounds bounds = new Bounds(segment.end, Vector3.one._XZ() * config.traceStep);
            var candidates = data.segTree.Intersects(bounds);
            for (int i = 0; i < candidates.Count; i++)
            {
                // A match on either endpoint within traceStep on XZ counts, but the candidate's
                // start is returned even when its end was the close one.
                if (candidates[i].start.XZDistTo(segment.end) < config.traceStep || candidates[i].end.XZDistTo(segment.end) < config.traceStep)
                {
                    vertex = candidates[i].start;
                    return true;
                }
            }
            return false;
        }
    }
}
