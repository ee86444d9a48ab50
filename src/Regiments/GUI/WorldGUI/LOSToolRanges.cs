/*
 * Draws concentric range rings with labels for the LOS tool. Setup builds each ring as a looping
 * 120-point circle of radius ranges[i] × RANGE_MOD around the local origin. Show moves rings and
 * labels to a position, turns the labels with the camera's yaw and fades them in. ranges and
 * displayLabel are indexed by line and label index, so they must be at least as long as those
 * lists.
 */
using meldefen.Fadeables;
using meldefen.Math3d;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace meldefen.Regiments.GUI.WorldGUI
{
	public class LOSToolRanges : MonoBehaviour
	{
		public float[] ranges = new float[] { 100, 300, 500, 700, 1000 };
		public bool[] displayLabel = new bool[] { false, true, true, true, true };

		public List<TextMeshProUGUI> rangeLabels;
		public List<LineRenderer> rangeLines;
		public List<FaderBase> faders;

		public float fadeTime = 0.15f;

		public void Setup()
		{
			for (int i = 0; i < rangeLines.Count; i++)
			{
				rangeLines[i].transform.position = CursorData.active.terrainPosition;
				rangeLines[i].positionCount = 120;
				// Points are built around the origin; each ring is placed by moving its transform.
				rangeLines[i].SetPositions(Construct.MakeCircleXZ(Vector3.zero, ranges[i] * GLOBALOVERRIDES.RANGE_MOD, 120).ToArray());
				rangeLines[i].loop = true;
			}
			for (int i = 0; i < rangeLabels.Count; i++)
			{
				if (!displayLabel[i])
				{
					rangeLabels[i].text = "";
					continue;
				}
				// The "0m" format rounds to whole numbers and appends m; e.g. 250.6 prints as
				// 251m.
				rangeLabels[i].text = (ranges[i] * GLOBALS.FAKE_RANGE_SCALING).ToString("0m"); //ranges are scaled 1m = 4u
			}
		}

		public void Show(Vector3 position)
		{
			for (int i = 0; i < rangeLines.Count; i++)
			{
				rangeLines[i].transform.position = position;
			}

			for (int i = 0; i < rangeLabels.Count; i++)
			{
				var nRot = QuaternionExtensions._Y(CameraMarkerManager.GetCamera(eCameraMarkers.Main).transform.rotation);
				// Each label sits 18 units beyond its ring, in the camera's facing direction
				// flattened to yaw.
				var nPos = (position + nRot * Vector3.forward * (ranges[i] * GLOBALOVERRIDES.RANGE_MOD + 18));

				rangeLabels[i].transform.position = nPos;
				rangeLabels[i].transform.rotation = nRot * Quaternion.Euler(90, 0, 0);
			}

			faders.ForEach(f => f.FadeIn(fadeTime));
		}

		public void Hide()
		{
			faders.ForEach(f => f.FadeOut(fadeTime));
		}
	}
}
