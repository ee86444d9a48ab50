/*
 * Debug panel toggled with F2 while debug actions are allowed. It lets a tester switch fastTesting
 * and updateTransients and step through the scene's atmospheres, wrapping at both ends.
 */
using meldefen.Regiments.SceneManagement;
using meldefen.Regiments.UserActions;


using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;

namespace meldefen.Regiments.Atmospehrics {
	public class StaticAtmosphereManagerDebugGUI : DebugUserAction {
		#region Data
		IMGUIDrawer gui;
		bool showInfo;

		StaticAtmosphereManager sam;
		#endregion

		protected override void Start() {
			base.Start();
			gui = new IMGUIDrawer(300, 30, 300);
			sam = StaticAtmosphereManager.active;
		}

		protected override void SceneUpdate() {
			base.SceneUpdate();

			if(!isAllowed)
				return;

			if(Input.GetKeyUp(KeyCode.F2))
				showInfo = !showInfo;
		}

		void OnGUI() {
			if(!showInfo)
				return;

			gui.StartPanel();
			// Works on a local index and applies it only after FinalizePanel, so SetAtmo never
			// runs in the middle of the panel layout.
			var _startDataIndex = sam.currentIndex;
			var _dataCount = sam.atmoses.Count;

			var changed = false;

			gui.DrawString("Fast Apply: ");
			sam.fastTesting = gui.DrawToggle(sam.fastTesting);

			gui.DrawString("Update Transients: ");
			sam.updateTransients = gui.DrawToggle(sam.updateTransients);


			if(gui.DrawButton("  <  ")) {
				// Mathf.Repeat wraps the index, e.g. stepping back from 0 with 5 atmospheres gives
				// 4; the result is a whole number, so the cast loses nothing.
				_startDataIndex = (int)Mathf.Repeat(_startDataIndex - 1, _dataCount);
				changed = true;
			}

			gui.DrawString("Current:" + sam.atmoses[_startDataIndex].name);

			if(gui.DrawButton("  >  ")) {
				_startDataIndex = (int)Mathf.Repeat(_startDataIndex + 1, _dataCount);
				changed = true;
			}

			gui.FinalizePanel();

			if(changed)
				sam.SetAtmo(_startDataIndex);
		}
	}
}
