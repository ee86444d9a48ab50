/*
 * Debug panel for the music system, shown or hidden by F2 on key release once debug actions are
 * allowed. It looks up the scene's MusicManager at setup, and again while drawing if the reference
 * is null. It shows the current clip name (dashes when there is none) and the state, with a button
 * that plays a clip.
 */
using System;
using meldefen.Regiments.Audio;
using UnityEngine;

namespace meldefen.Regiments.UserActions
{
	public class MusicManagerUserAction : DebugUserAction
	{
		protected override void OnSceneSetUp()
		{
			base.OnSceneSetUp();
			this.gui = new IMGUIDrawer(300f, 200f, 300f);
			this.musicManager = UnityEngine.Object.FindObjectOfType<MusicManager>();
		}

		protected override void SceneUpdate()
		{
			base.SceneUpdate();
			if (!isAllowed)
			{
				return;
			}
			if (Input.GetKeyUp(KeyCode.F2))
			{
				this.showInfo = !this.showInfo;
			}
		}

		private void OnGUI()
		{
			if (!this.showInfo)
			{
				return;
			}
			if (this.musicManager == null)
			{
				this.musicManager = UnityEngine.Object.FindObjectOfType<MusicManager>();
			}
			this.gui.StartPanel();
			this.gui.DrawString("Music Clip: " + ((this.musicManager.currentClip == null) ? "----" : this.musicManager.currentClip.name), false, true);
			this.gui.DrawString("Music State: " + this.musicManager.state.ToString(), false, true);
			if (this.gui.DrawButton("Play Random", true, false))
			{
				this.musicManager.PlayClip();
			}
			this.gui.FinalizePanel();
		}

		private MusicManager musicManager;

		private IMGUIDrawer gui;

		private bool showInfo;
	}
}
