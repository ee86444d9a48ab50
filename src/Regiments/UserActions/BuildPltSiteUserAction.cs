/*
 * Places one platoon site of the chosen type during deployment. In Placing, it registers itself as
 * PltSiteManager's active action and looks for sites within 30 units of the cursor, drawing only
 * when there are none. A left-click then removes the nearby sites flagged isNew, or, if a site can
 * be placed, fixes the position and enters Refining. In Refining, the rotation follows the cursor
 * from the anchor, and a left-click adds the site record and returns to Placing. isDrawing is
 * reset at the start of every frame.
 */
using System.Linq;
using UnityEngine;

namespace meldefen.Regiments.UserActions
{
	public class BuildPltSiteUserAction : BuildUserActionBase, IContextualUserAction 
	{
		public enum eBuiltPltType {
			ListeningPost,
			Garrison,
			AntiAir,
			AntiTank,
			Mortar,
			VisHelper_DeleteIcon,
		}

		public eBuiltPltType type = eBuiltPltType.Garrison;
		protected override int price { get { return PltSiteManager.active.GetPrice(type); } }
		
		[HideInInspector]
		public Matrix4x4 placeTRS;
		[HideInInspector]
		public bool isDrawing;

		protected override void OnSceneSetUp()
		{
			base.OnSceneSetUp();
			currentRot = Quaternion.identity;
		}

		protected override void SceneUpdate ()
		{
			base.SceneUpdate ();
			isDrawing = false;
			switch(state)
			{
			case ePlaceState.Placing:
				PltSiteManager.active.activeUA = this;
				var sitesAtPos = PltSiteManager.active.GetSitesAt(CursorData.active.terrainPosition, 30, false);
				isDrawing = sitesAtPos.Count == 0;
				if (Input.GetMouseButtonDown(0))
				{
					if (sitesAtPos.Count > 0)
					{
						// Only sites flagged isNew are removed, so a click near other sites just
						// stops the preview.
						sitesAtPos.Where(o => o.isNew).ForEach(o => PltSiteManager.active.Remove(o, true));
						isDrawing = false;
					}
					else if (CanPlaceSite())
					{
						placePosition = CursorData.active.terrainPosition;
						currentRot = Quaternion.identity;
						placeTRS = Matrix4x4.TRS(placePosition, currentRot, Vector3.one);
						state = ePlaceState.Refining;
					}
				}
				else if (Input.GetMouseButtonUp(1))
				{
					state = ePlaceState.Inactive;
					inputState.PopCUA(this);
				}
				break;
			case ePlaceState.Refining:
				if (Input.GetMouseButtonUp(1))
				{
					state = ePlaceState.Placing;
					PltSiteManager.active.activeUA = null;
				}
				else if (IsOverPlayfield())
				{
					refinePosition = CursorData.active.terrainPosition;
					currentRot = WPUtils.LookRotation(refinePosition - placePosition);
					placeTRS = Matrix4x4.TRS(placePosition, currentRot, Vector3.one);
					isDrawing = true;
					if (Input.GetMouseButtonDown(0))
					{
						AddSite(this.placeTRS);
						state = ePlaceState.Placing;
						PltSiteManager.active.activeUA = null;
					}
				}
				break;
			}
		}

		protected void AddSite(Matrix4x4 site)
		{
			PltSiteManager.active.Add(new PltSiteManager.PltSiteRecord(type, site._T(), site._R(), true), true);
		}
	}
}
