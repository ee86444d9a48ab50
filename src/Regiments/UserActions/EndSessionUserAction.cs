/*
 * Debug shortcuts that end the running session with a proper finish. The public methods are also
 * called from the overrides panel. EndOpStage and EndOperation first set the warfare post-battle
 * phase result, and do nothing outside a warfare game mode.
 */
using meldefen.Regiments.GameModes;
using UnityEngine;

namespace meldefen.Regiments.UserActions
{
	public class EndSessionUserAction : DebugUserAction
	{
		public static EndSessionUserAction active
		{
			get
			{
				return EndSessionUserAction.ia.instance;
			}
		}

		protected override void SceneUpdate()
		{
			base.SceneUpdate();
			if (!isAllowed)
			{
				return;
			}
			// Plain P ends the session; in a warfare game mode, Shift or Alt with P is left to the
			// stage and operation handlers below.
			if (Input.GetKeyDown(KeyCode.P) && !(GameController.active.gameMode as WarfareGameMode != null && (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift) || Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt))))
			{
				this.EndSession();
			}
			// Example in a warfare mode: Shift+P ends the op stage, and Alt+P ends the operation.
			// The operation is won when Right Alt is held and lost with Left Alt alone. Outside
			// warfare, Shift or Alt with P falls through to the plain end above.
			if (GameController.active.gameMode as WarfareGameMode != null)
			{
				if (Input.GetKeyDown(KeyCode.P) && (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)))
				{
					this.EndOpStage();
				}
				else if (Input.GetKeyDown(KeyCode.P) && (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt)))
				{
					this.EndOperation(Input.GetKey(KeyCode.RightAlt));
				}
			}
		}

		public void EndSession()
		{
			GameController.active.EndSession(eSessionEndType.ProperFinish);
		}

		public void EndOpStage()
		{
			WarfareGameMode warfareGameMode = GameController.active.gameMode as WarfareGameMode;
			if (warfareGameMode != null)
			{
				warfareGameMode.postBattleHandler.phaseEnd = ePhaseEndResult.StageEnd;
				GameController.active.EndSession(eSessionEndType.ProperFinish);
			}
		}

		public void EndOperation(bool doWin)
		{
			WarfareGameMode warfareGameMode = GameController.active.gameMode as WarfareGameMode;
			if (warfareGameMode == null)
			{
				return;
			}
			// The winner and Blue's victory points are set together: Blue wins with 1000 points,
			// or Red wins with Blue set to 0.
			warfareGameMode.postBattleHandler.phaseEnd = ePhaseEndResult.OperationEnd;
			if (doWin)
			{
				VPBank.active.SetPoints(eSides.Blue, 1000);
				GameController.active.EndSession(eSides.Blue, eGameResult.Total, eSessionEndType.ProperFinish);
				return;
			}
			VPBank.active.SetPoints(eSides.Blue, 0);
			GameController.active.EndSession(eSides.Red, eGameResult.Total, eSessionEndType.ProperFinish);
		}

		private static SceneSingletonAccessor<EndSessionUserAction> ia = new SceneSingletonAccessor<EndSessionUserAction>(false);
	}
}
