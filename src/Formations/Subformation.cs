/*
 * A leaf formation that gives out anchors to units, up to its capacity. Init must run first to
 * create the anchor list. Anchors are kept in claim order, and each frame Update moves anchor i to
 * slot i. Releasing one anchor therefore shifts every later anchor into the slot below. The centre
 * of mass averages only anchors whose unit is present and not formationLocked.
 */
using meldefen.Regiments;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Formations
{
    public class Subformation : BaseFormation
    {
        List<Anchor> anchors;

        public override void Init(int capacity)
        {
            base.Init(capacity);
            anchors = new List<Anchor>();
        }

        public override bool IsEmpty() => anchors.Count == 0;

        /// <summary>
        /// Uses &gt;=, so the subformation counts as full as soon as the anchor count reaches
        /// capacity.
        /// </summary>
        public override bool IsFull() => anchors.Count >= capacity;

        public override Vector3 centerOfMass
        {
            get
            {
                // When anchors exist but none pass the filter, the result is Vector3.zero.
                if (anchors.Count != 0)
                {
                    var centers = Vector3.zero;
                    int counted = 0;
                    anchors.ForEach(a =>
                    {
                        if (a.unit != null && !a.unit.formationLocked)
                        {
                            centers += a.position;
                            counted++;
                        }
                    });
                    // Divides by the counted anchors only, so skipped units do not affect the average.
                    return counted > 0 ? centers / counted : Vector3.zero;
                }
                return Vector3.zero;
            }
        }

        public override Anchor ClaimAnchor(IAnchorLinkable unit)
        {
            if (IsFull())
                throw new System.Exception("This subformation is full. Ayo?");

            // The new anchor takes the next slot, equal to the current count, so with two anchors
            // held it starts at slot 2.
            var anchor = new Anchor(transform, positionAt(anchors.Count));
            anchor.Link(unit);
            anchors.Add(anchor);
            return anchor;
        }

        public override void ReleaseAnchor(Anchor anchor)
        {
            // The anchor is unlinked even when this list does not hold it, and Remove then leaves
            // the list unchanged.
            anchor.Unlink();
            anchors.Remove(anchor);
        }

        /// <summary>
        /// Slack equals the formation's width.
        /// </summary>
        public override float maxSlack => width;

        protected override void Update()
        {
            base.Update();

            for (int i = 0; i < anchors.Count; i++)
            {
                anchors[i].setPosition(positionAt(i));
            }

        }

        public override List<Vector3> GetOccupiedPositions()
        {
            List<Vector3> positions = new List<Vector3>();
            // These positions come from each anchor's link, not from positionAt, so they can
            // differ from the slot positions.
            anchors.ForEach(a => positions.Add(a.link.GetPOS()));
            return positions;
        }

        /// <summary>
        /// Logs one character per slot: "." when some anchor's index equals that slot and "X"
        /// otherwise. For example, capacity 4 with anchors indexed 0 and 2 logs ".X.X".
        /// </summary>
        public void PrintOccupation()
        {
            var s = "";
            for (int i = 0; i < capacity; i++)
            {
                bool isVacant = false;
                for (int j = 0; j < anchors.Count; j++)
                {
                    if (anchors[j].index == i)
                    {
                        isVacant = true;
                        s += ".";
                        break;
                    }
                }
                if (!isVacant)
                    s += "X";
            }

            Debug.Log(s);
        }
    }
}
