/*
 * A formation made of child formations, either nested Formations or leaf Subformations, each on
 * its own GameObject parented under this one. Init must run before children are added, because it
 * creates the child list. Each frame, Update moves the non-empty children onto consecutive slots
 * of this formation's shape, so empty children leave no gaps. Centre of mass, occupancy, slack and
 * anchor claims are combined across the children or handed down to them. March and combat modes
 * pass down the whole tree.
 */
using meldefen.Regiments;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace meldefen.Formations
{
    public class Formation : BaseFormation
    {
        List<BaseFormation> children;

        public int count => children.Count;

        public override void Init(int capacity)
        {
            base.Init(capacity);
            children = new List<BaseFormation>();
        }

        protected override void Update()
        {
            base.Update();
            // The slot counter rises only for non-empty children, so children [full, empty, full]
            // land on slots 0 and 1.
            int child = 0;
            for (int i = 0; i < children.Count; i++)
            {
                if (!children[i].IsEmpty())
                {
                    children[i].transform.position = positionAt(child);
                    child++;
                }
            }
        }

        public override void CombatMode()
        {
            base.CombatMode();
            children.ForEach((c) => c.CombatMode());
        }

        public override void MarchMode()
        {
            base.MarchMode();
            children.ForEach((c) => c.MarchMode());
        }

        /// <summary>
        /// An unweighted average of the non-empty children's centres, so a child with one unit
        /// counts as much as a crowded one. The result is Vector3.zero when every child is empty.
        /// </summary>
        public override Vector3 centerOfMass
        {
            get
            {
                var centers = Vector3.zero;
                var activeChildrenCount = 0;

                for (int i = 0; i < children.Count; i++)
                {
                    if (!children[i].IsEmpty())
                    {
                        centers += children[i].centerOfMass;
                        activeChildrenCount++;
                    }
                }

                if (activeChildrenCount != 0)
                {
                    return centers / activeChildrenCount;
                }
                return Vector3.zero;
            }
        }

        public override float maxSlack
        {
            get
            {
                // Starts at zero, so with no children the result is 0.
                float _maxSlack = 0;
                children.ForEach(c =>
                {
                    if (c.maxSlack > _maxSlack)
                        _maxSlack = c.maxSlack;
                });
                return _maxSlack;
            }
        }

        public override List<Vector3> GetOccupiedPositions()
        {
            List<Vector3> positions = new List<Vector3>();
            var ch = children.FindAll((c) => !c.IsEmpty());
            ch.ForEach((c) => positions.AddRange(c.GetOccupiedPositions()));
            return positions;
        }



        /// <summary>
        /// All returns true on an empty sequence, so a formation with no children reports both
        /// empty and full.
        /// </summary>
        public override bool IsEmpty()
        {
            return children.All(f => f.IsEmpty());
        }

        public override bool IsFull()
        {
            return children.All(f => f.IsFull());
        }

        public override Anchor ClaimAnchor(IAnchorLinkable unit)
        {
            // Takes the first non-full child in the order it was added, recursing when that child
            // is a nested Formation.
            var freeSub = children.Find(sub => !sub.IsFull());
            if (freeSub == null)
                throw new System.Exception("No free subformations!");
            return freeSub.ClaimAnchor(unit);
        }

        public override void ReleaseAnchor(Anchor anchor)
        {
            // Every child receives the anchor. A Subformation's List.Remove leaves its list
            // unchanged when it does not hold that anchor.
            children.ForEach(c => c.ReleaseAnchor(anchor));
        }

        public Formation AddChildFormation(eFormationType type, float width, int childCapacity = 4)
        {               
            var child = new GameObject("Formation " + type.ToString());          
            // The new child starts at slot count, the slot it would take once every existing child
            // is non-empty. Assigning the parent afterwards keeps this world position.
            child.transform.position = positionAt(count);
            child.transform.parent = this.transform;

            var comp = child.AddComponent<Formation>();           
            comp.type = type;
            comp.width = width;
            // Init runs after type and width are set, because it copies type into
            // originalFormation and builds its NavSampler from width.
            comp.Init(childCapacity);

            children.Add(comp);
            return comp;
        }

        /// <summary>
        /// Same steps as AddChildFormation, but it creates a leaf that holds anchors instead of
        /// further children.
        /// </summary>
        public Subformation AddSubformation(eFormationType type, float width, int childCapacity = 4)
        {
            var child = new GameObject("SubFormation " + type.ToString());          
            child.transform.position = positionAt(count);
            child.transform.parent = this.transform;

            var comp = child.AddComponent<Subformation>();
            comp.type = type;
            comp.width = width;
            comp.Init(childCapacity);

            children.Add(comp);
            return comp;
        }
    }
}
