/*
 * Simplifies a path in two passes. First it inserts extra points into long segments so that later
 * checks are finer, then it keeps only points from which an unobstructed navmesh ray reaches the
 * farthest possible later point.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;


namespace meldefen.Regiments.Navigation
{
    //DOC: Use to smooth paths between waypoints by removing unnecessary zigzags
    public class UNavRaycastModifier
    {
        private int areaMask; //What layer mask you want to use to test raycasts against
        public List<Vector3> preprocPath;

        public UNavRaycastModifier(eMoveNavType navType)
        {
            areaMask = UNavPathfinder.GetAreaMask(navType);
            // Reused buffer that each ProcessPath call clears and refills, so it only holds the
            // latest call's densified path.
            preprocPath = new List<Vector3>(100);
        }

        public List<Vector3> ProcessPath(List<Vector3> path)
        {
            preprocPath.Clear();

            //Insert Midpoints for Long Paths
            for (int ii = 0; ii < path.Count - 1; ii++)
            {
                Vector3 posA = path[ii];
                Vector3 posB = path[ii + 1];

                preprocPath.Add(posA);

                float dist = posA.XZDistTo(posB);
                // Longer segments get more evenly spaced points. For example, a distance of 400
                // adds three points, 200 adds two (at 0.33 and 0.66), 80 adds one, and 50 or less
                // adds none.
                if (dist > 300)
                {

                    preprocPath.Add(Vector3.Lerp(posA, posB, 0.25f));
                    preprocPath.Add(Vector3.Lerp(posA, posB, 0.50f));
                    preprocPath.Add(Vector3.Lerp(posA, posB, 0.75f));
                }
                else if (dist > 150)
                {
                    preprocPath.Add(Vector3.Lerp(posA, posB, 0.33f));
                    preprocPath.Add(Vector3.Lerp(posA, posB, 0.66f));
                }
                else if (dist > 50)
                {
                    preprocPath.Add(Vector3.Lerp(posA, posB, 0.5f));
                }
            }
            // The last point is added once here because the loop only adds segment starts. An
            // empty path throws on this index.
            preprocPath.Add(path[path.Count - 1]);


            //Raycasting removal
            List<Vector3> newPath = new List<Vector3>();

            for (int ii = 0; ii < preprocPath.Count;)
            {
                newPath.Add(preprocPath[ii]);
                int finalInd = ii;

                // Scans from the far end backwards, so the first clear ray found is the longest
                // shortcut.
                for (int jj = preprocPath.Count - 1; jj > ii; jj--)
                {
                    // NavMesh.Raycast returns false when nothing blocks the line within areaMask,
                    // meaning the segment can be skipped.
                    if (!NavMesh.Raycast(preprocPath[ii], preprocPath[jj], out _, areaMask))
                    {
                        finalInd = jj;
                        break;
                    }
                }
                // If even the neighbour is blocked, the walk still advances by one, so every point
                // is reached and the final point is always added.
                if (finalInd == ii)
                    ii++;
                else
                    ii = finalInd;
            }

            return newPath;
        }
    }
}
