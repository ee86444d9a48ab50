/*
 * Lets the player pick a ground point for an artillery strike with the selected group. On
 * receiving context it enters the zone placement state. Each frame it then moves a fake target to
 * the cursor's terrain point and refreshes its dispersion. A left click attacks if the cursor is
 * in the play field, and a right button release cancels; both then pop this action from the input
 * state. Only selected platoons flagged as artillery are used.
 */
using System.Linq;
using UnityEngine;
using meldefen;
using meldefen.Regiments.Platoons;
using meldefen.Localization;
using meldefen.Regiments.Audio;

namespace meldefen.Regiments.UserActions
{
    public class ArtilleryAttackUserAction : ContextualUserAction, IContextualUserAction
    {
        private static SceneSingletonAccessor<ArtilleryAttackUserAction> ia = new SceneSingletonAccessor<ArtilleryAttackUserAction>(false);
        public static ArtilleryAttackUserAction instance
        {
            get
            {
                return ia.instance;
            }
        }

        private bool hasArtilleryInGroup
        {
            get
            {
                // Null entries are ignored, and one artillery platoon is enough to enable the
                // action.
                return selection.list.Exists((p) => NullChecks.IsNotNull(p) && p.parameters.isArtillery);
            }
        }

        public GameObject confirmObjPrefab;
        public GameObject declineObjPrefab;

        public ArtyTarget fakeTarget { get; protected set; }

        public eArtyAttackState currentState { get; protected set; }

        public enum eArtyAttackState { Inactive, PlacingZone }

        protected override void Start()
        {
            base.Start();

            currentState = eArtyAttackState.Inactive;

            // A single fake target belongs to the player's side and is reused for every placement.
            // Only its position and dispersion change afterward.
            fakeTarget = new ArtyTarget(Vector3.zero, player.side, eTargetType.ArtyTarget);
        }

        protected override void SceneUpdate()
        {
            base.SceneUpdate();

            switch (currentState)
            {
                case (eArtyAttackState.Inactive): { break; }
                case (eArtyAttackState.PlacingZone): { UpdatePlacingZone(); break; }
            }
        }

        private void UpdatePlacingZone()
        {
            fakeTarget.position = CursorData.active.terrainPosition;

            // Update disp mod every frame
            fakeTarget.dispersionModifier = fakeTarget.GetDispMod();

            if (Input.GetMouseButtonDown(0))
            {
                if (CursorData.active.isInPlayField)
                {
                    Attack();
                }

                // Any left click leaves the action, even outside the play field where no attack is
                // issued.
                inputState.PopCUA(this);

                return;
            }
            else if (Input.GetMouseButtonUp(1))
            {
                // Cancel reacts on button release, while confirm reacts on press.
                inputState.PopCUA(this);            
                return;
            }
        }

        private void Attack()
        {
            // Only order for artillery units
            var plts = selection.list.Where((p) => NullChecks.IsNotNull(p) && p.parameters.isArtillery).ToList();

            // Nothing happens if no artillery remains in the selection.
            if (plts.Count == 0) { return; }

            Vector3 pos = CursorData.active.terrainPosition;

            // The attack is refused only when every platoon has the point inside its minimum
            // range. If even one can reach it, all of them get the order.
            if (plts.All((p) => p.weaponQueries.IsWithinMinRange(fakeTarget)))
            {
                PoolsManager.Instantiate(declineObjPrefab, pos, Quaternion.identity);
                // The voice report uses the first platoon's nationality.
                VoiceReportsManager.active.AddVoiceReport(eVoiceReportTypes.Negative, plts[0].voiceNationality);
            }
            else
            {
                var order = new ArtilleryAttackOrder(plts, pos, UserAction.isAdditive);
                order.Issue();

                PoolsManager.Instantiate(confirmObjPrefab, pos, Quaternion.identity);
                VoiceReportsManager.active.AddVoiceReport(eVoiceReportTypes.Affirmative, plts[0].voiceNationality);
            }
        }

        public override bool SatisfiesEnterCondition()
        {
            // The action can be entered only when the selection contains artillery.
            return hasArtilleryInGroup;
        }

        public override void OnReceivedContext()
        {
            base.OnReceivedContext();

            // From now on, SceneUpdate runs UpdatePlacingZone every frame until context is lost.
            currentState = eArtyAttackState.PlacingZone;
        }

        public override void OnLostContext()
        {
            base.OnLostContext();

            currentState = eArtyAttackState.Inactive;
        }
    }
}
