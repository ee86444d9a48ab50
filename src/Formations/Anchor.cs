/*
 * An object placed at one slot of a Subformation and moved each frame to formation.positionAt of
 * its internal index. At most one IAnchorLinkable holds it at a time. While allowIndexUpdate is
 * set, the public formationIndex is copied into the internal index each frame, so slots can be
 * renumbered. Otherwise the index stays where ForceSetIndex put it.
 */
using UnityEngine;

namespace meldefen.Formations
{
	public class Anchor : MonoBehaviour
	{
		public Subformation formation;
		public int formationIndex;
		public bool allowIndexUpdate;
        protected int _internalIndex;

		public IAnchorLinkable linkable;

		private Transform thisTransform;

		public static Anchor MakeAnchor(Subformation formation, int index)
		{
			// The anchor starts at its slot position as a child of the formation; Update then
			// keeps it there.
			var go = new GameObject("Anchor " + index);
			go.transform.position = formation.positionAt(index);
			go.transform.parent = formation.transform;

			var anchor = go.AddComponent<Anchor>();
			anchor.formation = formation;
			anchor.ForceSetIndex(index);
			anchor.allowIndexUpdate = false;
			anchor.linkable = null;

			return anchor;
		}

		private void Awake()
		{
			thisTransform = this.transform;
		}
		private void Update()
		{
			if (allowIndexUpdate)
                _internalIndex = formationIndex;

			thisTransform.position = formation.positionAt(_internalIndex);
        }
        public void ForceSetIndex(int index)
        {
            _internalIndex = index;
        }

        public Vector3 position => thisTransform.position;

		public void Claim(IAnchorLinkable linkable)
		{
			// The linkable is told first, then recorded as this anchor's holder.
			linkable.LinkTo(this);
			this.linkable = linkable;
		}
		public void Free()
		{
			this.linkable = null;
		}

		public bool IsFree()
		{
			return this.linkable.IsNull();
		}

		public float GetDistFromUnitToAnchor()
		{
			// A free anchor reports 0; a claimed one reports its unit's slack.
			if (IsFree())
				return 0f;

			return linkable.slack;
		}
	}
}
