/*
 * Draws a software cursor in place of the system cursor, which is hidden on Awake and shown again
 * on destroy. The cursor starts hidden and is shown once the logo sequence finishes. Each frame it
 * follows the mouse, scales with the scale property, and colours its inside according to what is
 * under it, as reported by CursorData.
 */
using meldefen.Regiments.Menu.GUI;
using meldefen.Regiments.Platoons;


using UnityEngine;
using UnityEngine.UI;

namespace meldefen.Regiments.GUI {
	public class CursorController : GlobalBehaviour {
		public static CursorController active => ia.instance;
		private static SingletonAccessor<CursorController> ia = new SingletonAccessor<CursorController>(false);

		public bool isVisible { get; protected set; }

		public float scale { get; set; }

		public GameObject cursorGO;

		public GameObject coverGO;

		public Image cursorInsides;

		public Image cursorEdge;

		public Color insideDefaultColor;

		public Color activeColor;

		protected override void Awake() {
			base.Awake();

			Hide();
			scale = 1f;
			Cursor.visible = false;

			LogoSequenceManager.active.LogoSequenceFinished += LogoFinishedHandler;
		}

		private void LogoFinishedHandler() {
			LogoSequenceManager.active.LogoSequenceFinished -= LogoFinishedHandler;
			Show();
		}

		protected override void OnDestroy() {
			Cursor.visible = true;
		}

		protected override void OnSceneUnloading() {
			base.OnSceneUnloading();
			cursorInsides.color = Color.white;
		}

		void Update() {
			if(RENDERINGOVERRIDES.FORCE_HIDE_SYSCURSOR) {
				Cursor.visible = false;
			}

			cursorGO.transform.position = Input.mousePosition;

			if(SettingsManager.active.gameSettings != null) {
				// A scale of 1 gives 1.25 and a scale of 2 gives 2.5; Mathf.Lerp clamps its t, so
				// values outside that range stay at those limits.
				cursorGO.transform.localScale = Vector3.one * Mathf.Lerp(1.25f, 2.5f, scale - 1);
			}

			cursorEdge.enabled = isVisible;
			cursorInsides.enabled = isVisible;
			cursorInsides.color = GetCursorColor();
		}

		public void Hide() {
			isVisible = false;
		}

		public void Show() {
			isVisible = true;
		}

		/// <summary>
		/// The checks run in order: scene not set up, over UI, over a player platoon, then the side
		/// colour of the first rendered platoon under the cursor, and otherwise white.
		/// </summary>
		private Color GetCursorColor() {
			if(!GameQueries.isSceneSetupDone) {
				return insideDefaultColor;
			}

			if(CursorData.active.isOverUI) {
				return Color.white;
			}

			if(CursorData.active.isOverPlayerPlt) {
				return activeColor;
			}


			var pltList = CursorData.active.platoons;

			for(var i = 0; i < pltList.Count; i++) {
				if(pltList[i].presentation.shouldRender) {
					return WPUtils.SideToColor(pltList[i].commander.side);
				}
			}

			return Color.white;
		}

	}
}
