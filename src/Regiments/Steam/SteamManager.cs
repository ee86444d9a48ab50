/*
 * Starts the Steam client in Awake with the demo or full-game app ID, then pumps Steam callbacks
 * on each Update once initialized. If the restart check asks for a relaunch, or either the check
 * or Init throws, the application quits. While the Steam overlay is open, user input is blocked.
 * With DISABLE_STEAMSTUFF set, all Steam calls are skipped and the component only reports itself
 * initialized.
 */
using meldefen.Regiments.UserActions;
using System;
using UnityEngine;
using Steamworks;
using System.Linq;

namespace meldefen.Regiments.Steam {
	public class SteamManager : MonoBehaviour {
		#region Constants
		public const uint GameAppID = 0u;
		public const uint DemoAppID = 0u;
		public const uint DLCAppID = 0u;
		#endregion

		#region Properties
		public static SteamManager active => ia.instance;
		public bool isInitialized { get; protected set; }
		public SteamId SteamID { get; protected set; }
		public string SteamIDString { get; protected set; }
		#endregion

		#region Data
		public bool DISABLE_STEAMSTUFF;
		#endregion

		#region Events
		public event Action OnInitialized;
		#endregion


		#region Lifecycle
		protected void Awake() {
			// Code that waits on isInitialized can proceed, but OnInitialized is not raised on
			// this path.
			if(DISABLE_STEAMSTUFF) {
				this.isInitialized = true;
				return;
			}

			Debug.Log("Steamworks: Awake");

			if(isInitialized) {
				throw new Exception("Tried to Initialize the SteamAPI twice in one session!");
			}


			uint appId = GLOBALOVERRIDES.IS_DEMO ? DemoAppID : GameAppID;

			// The relaunch-through-Steam check runs only in builds, never in the editor.
			if(!Application.isEditor) {
				try {
					if(SteamClient.RestartAppIfNecessary(appId)) {
						Debug.Log("Steamworks: Restarting the game from Steam \n");

						Application.Quit();
						return;
					}
				} catch(Exception exc) {
					Debug.LogError("Steamworks Exception: Could not restart the app\n" + exc, this);

					Application.Quit();

					return;
				}
			}


			try {
				Debug.Log("Steamworks: Starting Init");
				SteamClient.Init(appId, false);

				SteamID = SteamClient.SteamId;
				SteamIDString = SteamID.ToString();

				SteamFriends.OnGameOverlayActivated += OverlayActivatedHandler;
			} catch(Exception exc) {
				Debug.LogError("Steamworks Exception: Failed to Init\n" + exc, this);

				Application.Quit();

				return;
			}

			isInitialized = true;
			// Only handlers added before this point receive it; later code has to check
			// isInitialized instead.
			OnInitialized?.Invoke();

			Debug.Log("Steamworks: Initialized");
		}

		protected void OnDestroy() {
			if(DISABLE_STEAMSTUFF)
				return;

			SteamFriends.OnGameOverlayActivated -= OverlayActivatedHandler;

			// Shutdown runs only after a successful Init.
			if(!isInitialized)
				return;

			Shutdown();
		}

		void Shutdown() {
			SteamClient.Shutdown();
		}

		protected virtual void Update() {
			if(DISABLE_STEAMSTUFF)
				return;

			if(!isInitialized)
				return;

			SteamClient.RunCallbacks();
		}
		#endregion

		#region Handlers
		protected void OverlayActivatedHandler(bool state) {
			if(state)
				UserAction.BlockInput();
			else
				UserAction.RestoreInput();
		}
		#endregion

		#region Singleton
		static SingletonAccessor<SteamManager> ia =
			new SingletonAccessor<SteamManager>(false);
		#endregion
	}
}
