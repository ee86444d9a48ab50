/*
 * Keeps a trail of recent horizontal positions of a tracked Transform, and returns points a given
 * distance back along it in this object's local space. The queue holds world positions with the
 * oldest at the front and the newest at the back. Update adds a new sample whenever the tracked
 * object has moved more than the initial sample spacing, and trims the oldest samples beyond
 * capacity. InitBuffer must run before Update or gizmo drawing do anything.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

namespace meldefen.Regiments
{
    public class PathBuffer : MonoBehaviour
    {
        Queue<Vector3> buffer;
        Transform trackedTransform, thisTransform;
        
        float sampleRange;
        int capacity;

        /// <summary>
        /// Indexes by distance, not by element: this[z] is the trail point z units back from the
        /// tracked Transform.
        /// </summary>
        public Vector3 this[float z] { get => GetPointAlongPath(z); }

        bool InitializedAndActive = false;

        void Start()
        {
            // thisTransform is cached here and used by GetPointAlongPath for the local-space
            // conversion.
            thisTransform = this.transform;
        }

        void Update()
        {
            if (!InitializedAndActive) return;
            UpdateBuffer();
        }

        private void OnDrawGizmos()
        {
            if (!InitializedAndActive) return;
            Visualizer.primitives(eVisType.Gizmo).Circle(trackedTransform.position, Color.cyan, 3);
            for(int i = 0; i < buffer.Count-1; i++)
            {
                Visualizer.primitives(eVisType.Gizmo).Point(buffer.ElementAt(i), color: Color.magenta, length: 2);
            }
        }

        public void InitBuffer(List<Vector3> positions, int capacity, Transform trackedTransform)
        {
            Stop();
            InitializedAndActive = true;
            // Capacity is stored one above the requested count.
            this.capacity = capacity+1;
            // Sample spacing is the horizontal gap between the first two given positions, so at
            // least two positions are required.
            sampleRange = WPUtils.HorizontalDistance(positions[0], positions[1]);
            buffer = new Queue<Vector3>();
            // Reverses the caller's list in place, so positions[0] ends up newest, at the back of
            // the queue. The passed list is left reversed.
            positions.Reverse();
            positions.ForEach(p => buffer.Enqueue(p));
            this.trackedTransform = trackedTransform;
        }

        public void Stop()
        {
            InitializedAndActive = false;
            this.StopAllCoroutines();
        }

        protected float GetPathLength()
        {
            float length = 0;            
            int maxIndex = buffer.Count - 1;
            for (int i = 0; i < maxIndex; i++)
            {
                length += WPUtils.HorizontalDistance(buffer.ElementAt(i), buffer.ElementAt(i + 1));
            }
            // The length also counts the gap from the newest sample to the tracked object's
            // current position, so the trail reaches all the way to it.
            length += WPUtils.HorizontalDistance(buffer.ElementAt(maxIndex), trackedTransform.position);            
            return length;
        }

        //offset from the first path point
        protected Vector3 GetPointAlongPath(float offset)
        {
            float length = GetPathLength();
            int maxIndex = buffer.Count;
            // Offsets past the whole trail clamp to the oldest point, and that point is returned
            // in local space like the others.
            if (length < offset)
                return thisTransform.InverseTransformPoint(buffer.ElementAt(0));

            float minSum = 0;
            // Walks from the tracked position toward older samples, adding up segment lengths
            // until the sum passes offset, then interpolates within that segment. For example,
            // with a gap of 4 from tracked to newest and 6 from newest to the next, an offset of 7
            // gives a sum of 10 on the second segment and t = 1 - 3/6 = 0.5, the midpoint of that
            // segment.
            for(int i = maxIndex; i != 0; --i)
            {
                Vector3 pt1 = i == maxIndex ? trackedTransform.position : buffer.ElementAt(i);
                Vector3 pt2 = buffer.ElementAt(i-1);
                float dist = WPUtils.HorizontalDistance(pt1, pt2);
                minSum += dist;
                if (minSum > offset)
                {                    
                    float t = 1 - ((minSum - offset) / dist);
                    var pos = Vector3.Lerp(pt1, pt2, t);
                    return thisTransform.InverseTransformPoint(pos);
                }
            }
            throw new System.Exception("No segment was found");
        }

        protected void UpdateBuffer()
        {
            Vector3 bufferPt = trackedTransform.position;
            // A sample is added only after a horizontal move of more than sampleRange from the
            // newest one, so samples stay roughly sampleRange apart.
            if (WPUtils.HorizontalDistance(buffer.Last(), bufferPt) > sampleRange)            
                buffer.Enqueue(bufferPt);            

            // When the count goes over capacity, the oldest samples are dequeued until it is back
            // at capacity.
            if (buffer.Count > capacity)
            {
                int excess = buffer.Count - capacity;
                for (int i = 0; i < excess; i++)
                    buffer.Dequeue();
            }
        }
    }
}
