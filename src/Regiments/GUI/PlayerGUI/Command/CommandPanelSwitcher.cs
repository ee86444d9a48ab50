/*
 * On every scene update, chooses which of three command panels to show based on the input state.
 * In normal state only the main commands are shown. In deployment, the deploy commands appear when
 * the active player has a group selected, and the obstacle panel appears otherwise.
 */
using UnityEngine;

namespace meldefen.Regiments.GUI.PlayerGUI.Command
{
	public class CommandPanelSwitcher : SceneBehaviour
	{
		public GameObject commandsPanel;
		public GameObject obstaclesPanel;
		public GameObject deployCommandsPanel;

		protected override void SceneUpdate()
		{
			base.SceneUpdate();
			// An input state other than these two matches no case, so all three panels keep
			// whatever visibility they had.
			switch (InputStateController.active.state)
			{
				case InputStateController.eInputState.Deployment:
					commandsPanel.SetActiveLazy(false);

					if (GameQueries.activePlayer.hasGroupSelected)
					{
						obstaclesPanel.SetActiveLazy(false);
						deployCommandsPanel.SetActiveLazy(true);
					}
					else
					{
						obstaclesPanel.SetActiveLazy(true);
						deployCommandsPanel.SetActiveLazy(false);
					}
					break;
				case InputStateController.eInputState.Normal:
					commandsPanel.SetActiveLazy(true);
					obstaclesPanel.SetActiveLazy(false);
					deployCommandsPanel.SetActiveLazy(false);
					break;
			}
		}
	}
}
