/*
 * While it holds context, a left press rotates the selection to face the cursor and gives up the
 * context. A right release gives it up without rotating. In deployment, platoons are turned at
 * once with Telerotate; otherwise a RotateOrder is issued, honouring isAdditive.
 */
using UnityEngine;

namespace meldefen.Regiments.UserActions
{
    public class RotateUserAction : ContextualUserAction, IContextualUserAction
    {
        public static RotateUserAction instance { get { return ia.instance; } }
        public GameObject confirmObjPrefab;

        protected override void SceneUpdate()
        {
            base.SceneUpdate();

            if (!hasContext) return;

            if (Input.GetMouseButtonDown(0))
            {
                Rotate();
                inputState.PopCUA(this);
                return;
            }

            if (Input.GetMouseButtonUp(1))
            {
                inputState.PopCUA(this);
            }
        }

        public void Rotate()
        {
            Vector3 terrainPos = CursorData.active.terrainPosition;
            if (inputState.isInDeployment)
            {
                foreach (var platoon in selection.list)
                {
                    platoon.Telerotate(GetLookRot());
                }
            }
            else
            {
                var order = new RotateOrder(selection.list, GetLookRot(), isAdditive);
                order.Issue();
            }
            // The confirmation marker is spawned at the cursor's terrain point in both cases.
            PoolsManager.Instantiate(confirmObjPrefab, terrainPos, Quaternion.identity, null, true);
        }

        public Quaternion GetLookRot()
        {
            // Faces from the selection's centre of mass to the cursor, flattened with _XZ, so
            // every platoon gets the same rotation.
            return WPUtils.LookRotation((CursorData.active.terrainPosition)._XZ() - selectionCenterOfMass);
        }

        private static SceneSingletonAccessor<RotateUserAction> ia = new SceneSingletonAccessor<RotateUserAction>();
    }
}
