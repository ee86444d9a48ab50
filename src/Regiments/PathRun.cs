/*
 * Drives an IMover along a path by giving it a target ahead of its position on each update.
 * SetPath builds a PathWalker and runs one update at once. OnUpdate trims passed segments using
 * the mover's position, then sets a target carrying the end rotation. Its point lies lookahead
 * plus braking distance along what remains of the path.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Regiments
{
    public class PathRun : IPathRun
    {
        public List<Vector3> path { get; protected set; }
        public Quaternion endRotation { get; protected set; }
        public PathWalker walker { get; protected set; }
        public IMover mover { get; protected set; }
        public float lookahedDist { get; protected set; }
        public float brakingDistance { get; protected set; }
        public bool forcedStop { get; protected set; }

        public PathRun(IMover mover, float brakingDistance, float lookahead)
        {
            this.mover = mover;
            this.lookahedDist = lookahead;
            this.brakingDistance = brakingDistance;
        }

        #region Convienience

        public virtual void SetPath(List<Vector3> path, Quaternion endRotation)
        {
            this.path = path;
            this.endRotation = endRotation;
            forcedStop = false;
            walker = new PathWalker(path, brakingDistance);
            OnUpdate();
        }

        public virtual void Stop()
        {
            forcedStop = true;
        }

        #endregion

        #region Calculations

        /// <summary>
        /// &amp;&amp; binds before ||: a forced stop finishes at once; otherwise the walker and the
        /// mover must both be done.
        /// </summary>
        public virtual bool isDone { get { return forcedStop || walker.isFinished && mover.IsDone; } }

        public virtual void OnUpdate()
        {
            if (walker == null)
            {
                return;
            }

            walker.UpdateWalker(mover.GetPosition());
            MoverTarget moveTarget = MoverTarget.Empty;
            moveTarget.rot = endRotation;
            // Lookahead 20 with braking 5 places the point 25 units along the remaining path.
            moveTarget.point = walker.GetPointAlongPath(lookahedDist + brakingDistance);
            mover.SetMoverTarget(moveTarget);
        }

        #endregion
    }
}
