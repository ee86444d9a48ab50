/*
 * On scene activation it hides the scene object named "Farscape" if one is found, then
 * instantiates the pregenerated farscape prefab and its hole-cover prefab to take its place.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using meldefen.Math3d;
using UnityEngine.SceneManagement;
using TMPro;
using System.Diagnostics.CodeAnalysis;

namespace meldefen.Mapping
{				
	public class FarscapeReplacer : GlobalBehaviour
	{
		public GameObject pregenFarscape;
		public GameObject pregenFarscape_HoleCover;

		protected override void OnSceneActivated()
		{
			base.OnSceneActivated();

			// GameObject.Find only returns active objects, so an already hidden farscape is left
			// as is.
			var farscape = GameObject.Find("Farscape");
			if (farscape != null)
				farscape.SetActive(false);

			WPUtils.Instantiate(pregenFarscape);
			WPUtils.Instantiate(pregenFarscape_HoleCover);
		}
	}
}
