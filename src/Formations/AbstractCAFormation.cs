/*
 * Places platoons on one of several indexed lines, using the line that the subclass's GetLine
 * picks for each platoon. Adding, removing and point lookups are all forwarded to that line.
 * GetLine must return the same line for a platoon every time, because the line finds a platoon by
 * scanning its own array and throws when the platoon is not there.
 */
using System.Collections.Generic;
using UnityEngine;
using meldefen.Regiments.Platoons;

namespace meldefen.Formations
{
    public abstract class AbstractCAFormation
    {
        public List<IndexedFormation> allLines { get; protected set; }

        /// <summary>
        /// The custom matrix replaces the line's stored placement for this one lookup, so the same
        /// slot can be projected to another origin, rotation or scale.
        /// </summary>
        public FormationPoint GetPoint(PlatoonCore platoon, Matrix4x4 customMatrix)
        {
            return GetLine(platoon).GetPointForPlatoon(platoon, customMatrix);
        }

        public FormationPoint GetPoint(PlatoonCore platoon)
        {
            return GetLine(platoon).GetPointForPlatoon(platoon);
        }

        public virtual void AddPlatoon(PlatoonCore plt)
        {
            var line = GetLine(plt);
            line.RegisterPlatoon(plt);
        }

        public virtual void RemovePlatoon(PlatoonCore plt)
        {
            var line = GetLine(plt);
            line.UnregisterPlatoon(plt);
        }

        public virtual void Visualize(eVisType visType)
        {
            for (int i = 0; i < allLines.Count; i++)
            {
                for (int j = 0; j < allLines[i].formation.capacity; j++)
                {
                    var point = allLines[i].formation.GetPoint(j);
                    Visualizer.primitives(visType).Circle(point.position, Color.green, 4f);
                    GizmoText.DrawText(string.Format("{0} l_{1}", j, i), point.position, Color.green);
                }
            }
        }


        public abstract IndexedFormation GetLine(PlatoonCore platoon);
    }
}
