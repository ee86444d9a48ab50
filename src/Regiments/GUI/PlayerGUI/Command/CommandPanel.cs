/*
 * Connects the command panel's buttons to user actions. OnEnable subscribes one click handler per
 * button, and OnDisable removes the same handlers, so the two lists must stay in step. Move,
 * rotate, attack, artillery and obstacle handlers hand an action object to
 * InputStateController.active through PushCUA instead of acting at once. Mode, fire mode, retreat,
 * unload and cancel handlers call a method on the selected group immediately. Platoon-site build
 * actions are collected from the scene on the first enable, and each build button pushes the first
 * cached action of its type.
 */
using System.Collections.Generic;
using System.Linq;
using meldefen.Regiments.UserActions;
using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI.PlayerGUI.Command
{
	public class CommandPanel : MonoBehaviour
	{
		/// <summary>
		/// <para>Типовые команды</para>
		/// </summary>
		public CommandButtonController stopCmdButton;
		public CommandButtonController fastMoveCmdButton;
		public CommandButtonController reverseCmdButton;
		public CommandButtonController rotateCmdButton;
		public CommandButtonController attackCmdButton;
		public CommandButtonController artyCmdButton;
		public CommandButtonController modeCmdButton;
		public CommandButtonController fireModCmdButton;
		public CommandButtonController retreatModCmdButton;
		public CommandButtonController unloadCmdButton;
		
		/// <summary>
		/// <para>Команды развертывания</para>
		/// </summary>
		[Space(15)]
		public CommandButtonController deploy_modeCmdButton;
		public CommandButtonController deploy_rotateCmdButton;
		public CommandButtonController deploy_fireModCmdButton;
		public CommandButtonController deploy_retreatModCmdButton;
		public CommandButtonController deploy_unloadCmdButton;

		/// <summary>
		/// <para>Обстановочные команды селекшена</para>
		/// </summary>
		[Space(15)]
		public CommandButtonController obstaclesCmdButton;
		public CommandButtonController builtPltSite_RecPost_CmdButton;
		public CommandButtonController builtPltSite_Garrison_CmdButton;
		public CommandButtonController builtPltSite_AT_CmdButton;
		public CommandButtonController builtPltSite_AA_CmdButton;
		public CommandButtonController builtPltSite_Mortar_CmdButton;
		/// <summary>
		/// Besides being wired like the other buttons, this one also holds the revert logic that
		/// RevertBuilds_ButtonClick forwards to.
		/// </summary>
		public RevertEngineeringButtonController revertBuildButton;

		/// <summary>
		/// Resolves the panel through the shared scene singleton accessor, so other code can reach
		/// it without a serialized reference.
		/// </summary>
		public static CommandPanel active
		{
			get { return instanceAccessor.instance; }
		}

		private static SceneSingletonAccessor<CommandPanel> instanceAccessor = new SceneSingletonAccessor<CommandPanel>(false);

		private void OnEnable()
        {
            stopCmdButton.button.onClick.AddListener(CancelButtonClick);
            obstaclesCmdButton.button.onClick.AddListener(ObstaclesButtonClick);
            fastMoveCmdButton.button.onClick.AddListener(FastMoveButtonClick);
            reverseCmdButton.button.onClick.AddListener(ReverseMoveButtonClick);
            rotateCmdButton.button.onClick.AddListener(RotateButtonClick);
            attackCmdButton.button.onClick.AddListener(AttackButtonClick);
            artyCmdButton.button.onClick.AddListener(ArtyStrikeButtonClick);
            modeCmdButton.button.onClick.AddListener(ChangeModeButtonClick);
            fireModCmdButton.button.onClick.AddListener(ChangeFireModeButtonClick);
            retreatModCmdButton.button.onClick.AddListener(RetreatButtonClick);
            unloadCmdButton.button.onClick.AddListener(UnloadButtonClick);

            // The scan runs only on the first enable, and later enables reuse the list.
            // FindObjectsOfType sees only active objects, so build actions that appear or become
            // active after that first scan are never cached.
            if (!isCached)
            {
                pltSiteUAs = FindObjectsOfType<BuildPltSiteUserAction>().ToList();
                isCached = true;
            }

            builtPltSite_RecPost_CmdButton.button.onClick.AddListener(BuildPltSide_RecPost_ButtonClick);
            builtPltSite_Garrison_CmdButton.button.onClick.AddListener(BuildPltSide_Garrison_ButtonClick);
            builtPltSite_AA_CmdButton.button.onClick.AddListener(BuildPltSide_AA_ButtonClick);
            builtPltSite_AT_CmdButton.button.onClick.AddListener(BuildPltSide_AT_ButtonClick);
            builtPltSite_Mortar_CmdButton.button.onClick.AddListener(BuildPltSide_Mortar_ButtonClick);
            revertBuildButton.button.onClick.AddListener(RevertBuilds_ButtonClick);

            // The deploy buttons reuse the normal handlers, so a change to, say,
            // ChangeModeButtonClick affects both panels.
            deploy_fireModCmdButton.button.onClick.AddListener(ChangeFireModeButtonClick);
            deploy_modeCmdButton.button.onClick.AddListener(ChangeModeButtonClick);
            deploy_rotateCmdButton.button.onClick.AddListener(RotateButtonClick);
            deploy_retreatModCmdButton.button.onClick.AddListener(RetreatButtonClick);
            deploy_unloadCmdButton.button.onClick.AddListener(UnloadButtonClick);
        }

        /// <summary>
        /// Each RemoveListener must match an AddListener in OnEnable with the same button and
        /// method. A pair left unmatched would leave a stale listener, and after the next enable
        /// that click would run its handler twice.
        /// </summary>
        private void OnDisable()
        {
            stopCmdButton.button.onClick.RemoveListener(CancelButtonClick);
            obstaclesCmdButton.button.onClick.RemoveListener(ObstaclesButtonClick);
            fastMoveCmdButton.button.onClick.RemoveListener(FastMoveButtonClick);
            reverseCmdButton.button.onClick.RemoveListener(ReverseMoveButtonClick);
            rotateCmdButton.button.onClick.RemoveListener(RotateButtonClick);
            attackCmdButton.button.onClick.RemoveListener(AttackButtonClick);
            artyCmdButton.button.onClick.RemoveListener(ArtyStrikeButtonClick);
            modeCmdButton.button.onClick.RemoveListener(ChangeModeButtonClick);
            fireModCmdButton.button.onClick.RemoveListener(ChangeFireModeButtonClick);
            retreatModCmdButton.button.onClick.RemoveListener(RetreatButtonClick);
            unloadCmdButton.button.onClick.RemoveListener(UnloadButtonClick);

            builtPltSite_RecPost_CmdButton.button.onClick.RemoveListener(BuildPltSide_RecPost_ButtonClick);
            builtPltSite_Garrison_CmdButton.button.onClick.RemoveListener(BuildPltSide_Garrison_ButtonClick);
            builtPltSite_AA_CmdButton.button.onClick.RemoveListener(BuildPltSide_AA_ButtonClick);
            builtPltSite_AT_CmdButton.button.onClick.RemoveListener(BuildPltSide_AT_ButtonClick);
            builtPltSite_Mortar_CmdButton.button.onClick.RemoveListener(BuildPltSide_Mortar_ButtonClick);
            revertBuildButton.button.onClick.RemoveListener(RevertBuilds_ButtonClick);

            deploy_fireModCmdButton.button.onClick.RemoveListener(ChangeFireModeButtonClick);
            deploy_modeCmdButton.button.onClick.RemoveListener(ChangeModeButtonClick);
            deploy_rotateCmdButton.button.onClick.RemoveListener(RotateButtonClick);
            deploy_retreatModCmdButton.button.onClick.RemoveListener(RetreatButtonClick);
            deploy_unloadCmdButton.button.onClick.RemoveListener(UnloadButtonClick);
        }

        #region Typical
        /// <summary>
        /// Pushes the shared rotate action as the current input action rather than rotating
        /// anything here. The fast move, reverse, attack and artillery handlers below follow the
        /// same pattern with their own actions.
        /// </summary>
        public void RotateButtonClick()
		{
			InputStateController.active.PushCUA(RotateUserAction.instance);
		}

		public void FastMoveButtonClick()
		{
			InputStateController.active.PushCUA(FastMoveUserAction.instance);
		}
		
		public void ReverseMoveButtonClick()
		{
			InputStateController.active.PushCUA(ReverseMoveUserAction.instance);
		}

		public void AttackButtonClick()
		{
			InputStateController.active.PushCUA(AttackMoveUserAction.instance);
		}

		public void ArtyStrikeButtonClick()
		{
			InputStateController.active.PushCUA(ArtilleryAttackUserAction.instance);
		}

		/// <summary>
		/// Unlike the push handlers, this one and the four after it act on the current selection as
		/// soon as they are clicked.
		/// </summary>
		public void ChangeModeButtonClick()
		{
			ChangeModeUserAction.instance.ChangeSelectedGroupMode();
		}

		public void UnloadButtonClick()
		{
			UnloadUserAction.instance.UnloadSelectedGroup();
		}

		public void ChangeFireModeButtonClick()
		{
			ChangeFireModeUserAction.instance.ChangeSelectedGroupMode();
		}

		public void RetreatButtonClick()
		{
			RetreatUserAction.instance.RetreatSelectedGroup();
		}

		public void CancelButtonClick()
		{
			CancelAllActionsUserAction.instance.CancelSelectedGroupActions();
		}
		#endregion

		#region Deployment

	    /// <summary>
	    /// Reaches the obstacle action through its active property rather than an instance field,
	    /// but pushes it the same way as the movement actions.
	    /// </summary>
	    public void ObstaclesButtonClick()
	    {
	        InputStateController.active.PushCUA(BuildObstacleUserAction.active);
	    }

	    /// <summary>
	    /// isCached is set by the first OnEnable and guards the one-time scene scan that fills
	    /// pltSiteUAs.
	    /// </summary>
	    protected bool isCached = false;
        protected List<BuildPltSiteUserAction> pltSiteUAs;

        /// <summary>
        /// Needs a cached action whose type is ListeningPost, because Enumerable.First throws when
        /// nothing matches. If the scan found several of that type, the one listed first wins. The
        /// four handlers below use the same lookup for their own types.
        /// </summary>
        public void BuildPltSide_RecPost_ButtonClick()
	    {
	        InputStateController.active.PushCUA(pltSiteUAs.First(ua => ua.type == BuildPltSiteUserAction.eBuiltPltType.ListeningPost));
        }

	    public void BuildPltSide_Garrison_ButtonClick()
	    {
            InputStateController.active.PushCUA(pltSiteUAs.First(ua => ua.type == BuildPltSiteUserAction.eBuiltPltType.Garrison));
        }

        public void BuildPltSide_AA_ButtonClick()
        {
            InputStateController.active.PushCUA(pltSiteUAs.First(ua => ua.type == BuildPltSiteUserAction.eBuiltPltType.AntiAir));
        }

	    public void BuildPltSide_AT_ButtonClick()
	    {
            InputStateController.active.PushCUA(pltSiteUAs.First(ua => ua.type == BuildPltSiteUserAction.eBuiltPltType.AntiTank));
        }

	    public void BuildPltSide_Mortar_ButtonClick()
	    {
            InputStateController.active.PushCUA(pltSiteUAs.First(ua => ua.type == BuildPltSiteUserAction.eBuiltPltType.Mortar));
        }

	    /// <summary>
	    /// Forwards to the revert button's OnClick, so the panel and the button share one revert
	    /// path.
	    /// </summary>
	    public void RevertBuilds_ButtonClick()
	    {
	        revertBuildButton.OnClick();
	    }

        #endregion

	}
}
