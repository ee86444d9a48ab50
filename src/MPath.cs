/*
 * Models a polyline as a list of points and recomputes its bounds, validity, closure and length
 * after every change; an invalid point list throws at that moment. The path extensions run a
 * validity check and then either build new paths or hand off to PathUtils or a walker. MPathWalker
 * turns a path into per-segment and per-vertex records holding cumulative distance and normalized
 * position t. Its extensions use those records to map distances and points onto segments, sample
 * points, cut sub-paths and split segments. When a segment is split, the path and the walker's
 * lists are updated together so their indices stay matched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using meldefen.Math3d;

namespace meldefen
{
    [Serializable]
    public class MPath
    {
        [SerializeField]
        protected List<Vector3> _points;
        public List<Vector3> points { get { return this._points; } }
        public UnityEngine.Bounds bounds;
        /// <summary>
        /// First and Last index the list directly, so on an empty list they throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public Vector3 First { get { return points[0]; } }
        public Vector3 Last  { get { return points[points.Count - 1]; } }
        public int Count { get { return points.Count; } }
        /// <summary>
        /// Number of segments: a closed path also counts the wrap from the last point back to index
        /// 0, so [A,B,C,A] gives 4 and open [A,B,C] gives 2.
        /// </summary>
        public int IterCount { get { return _isClosed ? points.Count : points.Count - 1; } }
        public float length;
        public bool wasCached;

        [SerializeField]
        protected bool _isClosed;
        public bool isClosed {
            get {
                // Recomputes lazily only while wasCached is false, for example on an instance
                // built by the parameterless constructor or restored by serialization.
                if (!wasCached) RecacheLookup();
                return this._isClosed;
            }
        }

        [SerializeField]
        protected bool _isValid;
        public bool isValid {
            get {
                if (!wasCached) RecacheLookup();
                return _isValid;
            }
        }

        /// <summary>
        /// Rejects null and single-point lists; a list that counts as closed also needs at least 4
        /// points and a surface area of at least 0.00001.
        /// </summary>
        public static bool IsValid(List<Vector3> points)
        {
            if (points == null) return false;
            if (points.Count < 2) return false;
            if (points.IsClosed())
            {
                if (points.Count < 4) return false; //4 - is a rectangle
                //this should not allow zero-area paths
                if (Queries.GetSurfaceArea(points) < 0.00001f) return false;
            }

            return true;
        }

        public MPath() { this._points = new List<Vector3>(); }
        /// <summary>
        /// Keeps the start of every segment with nonzero magnitude plus the end of the last one, so
        /// A→B, B→B, B→C gives [A, B, C]; an empty list makes Last() throw
        /// InvalidOperationException.
        /// </summary>
        public MPath(List<MSegment> segments)
        {
            _points = new List<Vector3>();

            for (int i = 0; i < segments.Count; i++)
                if (segments[i].magnitude != 0)
                    this.points.Add(segments[i].start);
            this.points.Add(segments.Last().end);

            RecacheLookup();
        }
        /// <summary>
        /// Keeps a reference to the caller's list instead of a copy, so Loop and later Add calls
        /// change that list too.
        /// </summary>
        public MPath(List<Vector3> points, bool loop = false)
        {
            this._points = points;
            // Loop reads isClosed while wasCached is still false, which triggers the first
            // RecacheLookup; an invalid list therefore throws from there.
            if (loop) this.Loop();

            RecacheLookup();
        }

        public void SetPoints(List<Vector3> points)
        {
            this._points = points;
            RecacheLookup();
        }

        /// <summary>
        /// Each mutator changes the list before recaching, so if the new points are invalid the
        /// ArgumentException is thrown with the change already in place.
        /// </summary>
        public void Add(Vector3 point)
        {
            this.points.Add(point);
            RecacheLookup();
        }
        public void Add(List<Vector3> points)
        {
            this.points.AddRange(points);
            RecacheLookup();
        }
        public void Insert(int index, Vector3 point)
        {
            this.points.Insert(index, point);
            RecacheLookup();
        }

        /// <summary>
        /// The order matters: _isClosed must be set before GetLength, because GetLength loops to
        /// IterCount, which reads _isClosed.
        /// </summary>
        protected void RecacheLookup()
        {
            this.bounds = Queries.GetBounds(points);
            _isValid = IsValid(points);
            if (!_isValid) throw new ArgumentException("MPath Exception: Invalid path");
            // Closure compares endpoints with Vector3 ==, which in Unity treats nearly equal
            // vectors as equal.
            this._isClosed = _isValid ? this.First == this.Last : false;
            this.length = GetLength();
            wasCached = true;
        }

        protected float GetLength()
        {
            float result = 0;

            // For closed [A,B,C,A] this sums AB + BC + CA + AA; the last term is the zero-length
            // wrap, because First equals Last.
            for (int i = 0; i < IterCount; i++)
                result += points[i].DistTo(points[(i + 1) % Count]);

            return result;
        }
    }

    public static class MPathExtensions
    {
        /// <summary>
        /// Appends a copy of the first point only when the path is open, so calling it twice adds
        /// the point once.
        /// </summary>
        public static void Loop(this MPath path){
            CheckValidity(path);

            if (!path.isClosed) path.Add(path.points[0]);
        }

        /// <summary>
        /// Returns a new open-constructed path with each point run through MultiplyPoint; the
        /// source path is left unchanged, and if its ends match, the ends of the result match as
        /// well.
        /// </summary>
        public static MPath GetTransformedPath(this MPath path, Matrix4x4 trs)
        {
            CheckValidity(path);

            List<Vector3> resultPoints = new List<Vector3>();
            for (int i = 0; i < path.Count; i++)
                resultPoints.Add(trs.MultiplyPoint(path.points[i]));

            return new MPath(resultPoints);
        }

        public static Vector3 AlignPoint(this MPath path, Vector3 point)
        {
            CheckValidity(path);
            return PathUtils.GetClosestPoint(point, path);
        }

        /// <summary>
        /// One segment per IterCount step, using the same wraparound as GetLength; a closed path
        /// therefore ends with a zero-length segment from its last point back to its first.
        /// </summary>
        public static List<MSegment> GetSegments(this MPath path)
        {
            CheckValidity(path);

            List<MSegment> segments = new List<MSegment>();

            for (int i = 0; i < path.IterCount; i++)
                segments.Add(new MSegment(path.points[i], path.points[(i + 1) % path.Count]));

            return segments;
        }

        /// <summary>
        /// Passes a range whose minimum and maximum are both step to the walker.
        /// </summary>
        public static List<Vector3> GetRegularPoints(this MPath path, float step)
        {
            CheckValidity(path);
            return new MPathWalker(path).GetRegularPoints(new FloatRange(step, step));
        }
        public static List<Vector3> GetRandomPoints(this MPath path, float unitsPerPoint) {
            CheckValidity(path);
            // Rounds down, so a 10-unit path with 3 units per point gets 3 points; a result of 0
            // or less returns an empty list.
            int pointCount = Mathf.FloorToInt(path.length / unitsPerPoint);
            return path.GetRandomPoints(pointCount);
        }
        public static List<Vector3> GetRandomPoints(this MPath path, int pointCount)
        {
            CheckValidity(path);
            return new MPathWalker(path).GetRandomPoints(pointCount);
        }

        public static float GetDistanceTo(this MPath path, Vector3 refPoint)
        {
            CheckValidity(path);
            return PathUtils.GetDistanceToPath(refPoint, path.points, path.isClosed);
        }

        static void CheckValidity(MPath path)
        {
            PathUtils.CheckValidity(path);
        }
    }

    public class MPathWalker
    {
        public MPath mPath { get; protected set; }
        public List<MSegData> segDatas{ get; protected set; }
        public int segCount { get { return segDatas.Count; } }
        public List<MPointData> pointDatas { get; protected set; }

        public float length { get { return mPath.length; } }

        /// <summary>
        /// Builds point records alongside segment records: the first record holds the path start at
        /// t 0, then each segment adds one for its end. A path with n segments therefore gives n+1
        /// point records, and for a closed path the last record repeats the start at t near 1.
        /// </summary>
        public MPathWalker(MPath mPath)
        {
            if (mPath == null) throw new ArgumentNullException("mPath");
            this.mPath = mPath;

            List<MSegment> segments = mPath.GetSegments();

            float pathLength = mPath.length;
            float walkLength = 0;

            segDatas = new List<MSegData>();
            pointDatas = new List<MPointData>();

            pointDatas.Add(new MPointData(segments[0].start, 0, 0));

            for (int i = 0; i < segments.Count ; i++)
            {
                MSegData segData = new MSegData(segments[i], walkLength, pathLength);
                walkLength += segData.length;
                segDatas.Add(segData);

                MPointData pointData = new MPointData(segData.end, segData.endT, segData.endWalkLength);
                pointDatas.Add(pointData);
            }

            RecacheIndices();

        }

        public MSegData GetSegData(float dist)
        {
            // Turns a distance into t; for example, distance 7 on a path of length 10 gives t 0.7.
            return GetSegDataByT(dist / this.length);
        }
        public MSegData GetSegDataByT(float t)
        {
            // Out-of-range t is clamped to the end segments, so walking past either end stays on
            // the first or last segment.
            if (t >= 1) return this.segDatas.Last();
            if (t <= 0) return this.segDatas.First();

            // Finds the first segment whose range holds t, so a t exactly on a shared vertex picks
            // the earlier segment.
            MSegData result = this.segDatas.Find(sd => sd.startT <= t && sd.endT >= t);
            if (result == null) return null;
            else return result;
        }

        public MSegData GetSegData(Vector3 point, bool align = true)
        {
            Vector3 alignPos = align ? this.mPath.AlignPoint(point) : point;

            // Point matching uses a 0.01 tolerance and takes the first match; if no segment
            // matches, the method returns null.
            MSegData result = segDatas.Find(sd => Queries.IsPointOnSegment(sd.start, sd.end, alignPos, 0.01f));
            if (result == null) return null;
            return result;
        }

        public float GetT(Vector3 point, bool align = true)
        {
            float dist = this.GetDist(point, align);
            float t = dist / this.length;

            return t;
        }

        public float GetDistFromEnd(Vector3 point, bool align = true)
        {
            float distFromStart = GetDist(point, align);
            float distFromEnd = this.length - distFromStart;
            return distFromEnd;
        }
        /// <summary>
        /// Adds the distance from the matched segment's start to that segment's starting walk
        /// length: a point 2 units into a segment that starts at 5 gives 7. If no segment matches,
        /// targetSeg is null and the access throws NullReferenceException.
        /// </summary>
        public float GetDist(Vector3 point, bool align = true)
        {
            Vector3 alignPos = align ? this.mPath.AlignPoint(point) : point;

            MSegData targetSeg = this.GetSegData(alignPos, false);
            float distFromSegStart = Vector3.Distance(targetSeg.start, alignPos);
            float distFromPathStart = distFromSegStart + targetSeg.startWalkLength;
            return distFromPathStart;
        }

        /// <summary>
        /// Must run after any insertion into segDatas or pointDatas. Only neighbours inside the
        /// list are linked, so the first segment keeps a null prevSegData and the last keeps a null
        /// nextSegData, even on a closed path.
        /// </summary>
        public void RecacheIndices()
        {
            for (int i = 0; i < this.pointDatas.Count; i++)
                this.pointDatas[i].index = i;

            for (int i = 0; i < this.segDatas.Count; i++)
            {
                MSegData segData = this.segDatas[i];
                segData.index = i;

                if (i != 0)
                {
                    segData.prevSegData = this.segDatas[i - 1];
                    segData.prevSeg = this.segDatas[i - 1].seg;
                    segData.prevIndex = i - 1;
                }
                if (i != this.segDatas.Count - 1)
                {
                    segData.nextSegData = this.segDatas[i + 1];
                    segData.nextSeg = this.segDatas[i + 1].seg;
                    segData.nextIndex = i + 1;
                }
            }
        }

    }

    public static class MPathWalkerExtensions
    {
        public static Vector3 Align(this MPathWalker walker, Vector3 point)
        {
            return walker.mPath.AlignPoint(point);
        }

        public static Vector3 Walk(this MPathWalker walker,Vector3 from, float dist, out MSegData segData, bool fromEnd = false)
        {
            // fromEnd mirrors this summed distance, not dist alone: on a length of 10, from at 3
            // with dist 2 walks to 10 − 5 = 5.
            float walkLength = walker.GetDist(from) + dist;
            return walker.Walk(walkLength, out segData, fromEnd);
        }
        public static Vector3 Walk(this MPathWalker walker, float dist, out MSegData segData, bool fromEnd = false)
        {
            if (fromEnd) dist = walker.length - dist;

            segData = walker.GetSegData(dist);
            // With segments of length 4 and 6, dist 7 picks the second segment (t 0.4 to 1) and
            // moves 3 along it. MoveTowards stops at the segment end, so a distance past the path
            // length stays on the last vertex.
            float distFromSegStart = dist - segData.startWalkLength;
            return Vector3.MoveTowards(segData.start, segData.end, distFromSegStart);
        }

        public static Vector3 Walk(this MPathWalker walker, Vector3 from, float dist, bool fromEnd = false)
        {
            MSegData temp;
            return walker.Walk(from, dist, out temp, fromEnd);
        }
        public static Vector3 Walk(this MPathWalker walker, float dist, bool fromEnd = false)
        {
            MSegData temp;
            return walker.Walk(dist, out temp, fromEnd);
        }

        public static MPath WalkAndTake(this MPathWalker walker, Vector3 from, Vector3 to, bool fromEnd = false)
        {
            Vector3 alignFrom = walker.Align(from);
            Vector3 alignTo = walker.Align(to);

            float fromT = walker.GetT(alignFrom, false);
            float toT = walker.GetT(alignTo, false);

            // Keeps only the vertices strictly between the two t values, so if from lies beyond
            // to, the result is just those two endpoints.
            List<Vector3> result = walker.pointDatas.FindAll(pd => pd.t > fromT && pd.t < toT).Select(pd => pd.pos).ToList();
            result.Insert(0, alignFrom);
            result.Insert(result.Count, alignTo);

            if (fromEnd) result.Reverse();
            return new MPath(result);
        }

        public static List<Vector3> GetRegularPoints(this MPathWalker walker, FloatRange stepRange) {
            List<Vector3> points = new List<Vector3>();

            // Walks backward from the full length and stops before reaching 0: length 10 with step
            // 3 gives points at 10, 7, 4 and 1, ordered from end to start. A step that is not
            // positive keeps the loop from ending.
            for (float walkLength = walker.length; walkLength > 0; walkLength -= stepRange.randomValue)
                points.Add(walker.Walk(walkLength));

            return points;
        }
        public static List<Vector3> GetRandomPoints(this MPathWalker walker, int pointCount) {
            List<Vector3> points = new List<Vector3>();

            for (int i = 0; i < pointCount; i++)
                points.Add(walker.Walk(UnityEngine.Random.Range(0f, walker.length)));

            return points;
        }

        public static void InsertPoint(this MPathWalker walker, Vector3 point)
        {
            Vector3 alignedPoint = walker.Align(point);

            MSegData segData = walker.GetSegData(alignedPoint, false);
            // A point that matches no segment is silently ignored.
            if (segData == null) return;

            walker.BreakUpSegment(segData, alignedPoint);
        }
        public static void BreakUpSegment(this MPathWalker walker, MSegData segData, Vector3 alignedPoint)
        {
            // The endpoint test uses approximate Vector3 equality, so points very close to a
            // vertex are also skipped.
            if (alignedPoint == segData.start || alignedPoint == segData.end) return; //can't break up points

            // Segment i runs from points[i] to points[i+1], so inserting at index + 1 places the
            // point between them. The path recaches here, before walker.length is read below.
            walker.mPath.Insert(segData.index + 1, alignedPoint);

            //Insert two new segments
            MSegData newSegFirst = new MSegData(
                segment: new MSegment(segData.seg.start, alignedPoint), 
                startPathLength: segData.startWalkLength,
                totalLength: walker.length);

            MSegData newSegSecond = new MSegData(
                segment: new MSegment(alignedPoint, segData.seg.end), 
                startPathLength: newSegFirst.endWalkLength, 
                totalLength: walker.length);

            // Inserting the second part and then the first at the same index leaves first before
            // second; Remove then drops the old record by reference, since it now sits two places
            // later.
            walker.segDatas.Insert(segData.index, newSegSecond);
            walker.segDatas.Insert(segData.index, newSegFirst);

            //Remove old segment
            walker.segDatas.Remove(segData);

            MPointData newPointData = new MPointData(alignedPoint, newSegFirst.endT, newSegFirst.endWalkLength);
            // The new point record goes after the segment's start vertex record, which sits at the
            // same index as the segment.
            walker.pointDatas.Insert(segData.index + 1, newPointData);

            walker.RecacheIndices();
        }
    }

    public class MSegData
    {
        public int index, nextIndex, prevIndex;
        public float startT, endT;
        public float startWalkLength, endWalkLength;
        public MSegment seg;
        public MSegment nextSeg, prevSeg;
        public MSegData nextSegData, prevSegData;
        public Vector3 dir, ortoL, ortoR;
        public Quaternion rot;

        public float length { get { return seg.magnitude; } }
        public Vector3 start { get { return seg.start; } }
        public Vector3 end { get { return seg.end; } }
        public Vector3 mid { get { return Vector3.Lerp(start, end, 0.5f); } }
        public Bounds bounds { get { return seg.bounds; } }

        public MSegData(MSegment seg)
        {
            this.seg = seg;
            dir = seg.vector.normalized;
            ortoL = dir.GetNormOrtoLeft();
            ortoR = dir.GetNormOrtoRight();
            rot = WPUtils.LookRotation(seg.vector);
        }
        /// <summary>
        /// A 3-unit segment starting at 4 on a 10-unit path gets startT 0.4, endWalkLength 7 and
        /// endT 0.7.
        /// </summary>
        public MSegData(MSegment segment, float startPathLength, float totalLength) : this(segment)
        {
            this.startWalkLength = startPathLength;
            this.startT = startPathLength / totalLength;
            this.endWalkLength = startPathLength + length;
            this.endT = (startPathLength + length) / totalLength;
        }
    }
    public class MPointData
    {
        public int index;
        public float t, distFromStart;
        public Vector3 pos;

        public MPointData(Vector3 pos, float t, float distFromStart)
        {
            this.pos = pos;
            this.t = t;
            this.distFromStart = distFromStart;
        }
    }
}
