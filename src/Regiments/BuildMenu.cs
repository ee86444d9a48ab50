/*
 * Holds inspector-set data for preparing builds: a version tracker, an output path, two link
 * buttons with their manager, object lists grouped per build kind, and scene paths for a demo
 * build.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using meldefen.Regiments.Steam;

namespace meldefen.Regiments {
	public class BuildMenu : MonoBehaviour {

		public VersionTracker versionTracker;

		public string buildPath="D:/RegimentsBuilds/master/Regiments.exe";

		public GameObject steamLinkButton;
		public GameObject steamPageButton;
		public SteamManager steamManager;

		/// <summary>
		/// These are lists of scene objects grouped per build kind, and the first one holds every
		/// optional object.
		/// </summary>
		public List<GameObject> allTheOptionalStuff;
		public List<GameObject> internalStuff;
		public List<GameObject> steamPublicStuff;
		public List<GameObject> steamDemoStuff;
		public List<GameObject> gogPublicStuff;

		public List<string> scenePathsToIncludeInDemo;

		private void GrabAllScenes() {
		}

		private void PrepareForSteam() {
		}

		private void PrepareForSteamDemo() {
		}

		private void PrepareForGOG() {
		}

		private void PrepareInternalDebug() {
			
		}
	}
}
