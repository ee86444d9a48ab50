using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.ResourceManagement.AsyncOperations;


#if UNITY_EDITOR
using UnityEditor;
#endif

using System.Collections.Generic;

namespace meldefen.Regiments.Atmospehrics {
	[CreateAssetMenu(menuName = "SceneRendering/Athmosphere Parameters")]
	public class AtmosphereParameters : ScriptableObject {
		public string locID;


		[Header("Sky")]
		SkyBoxData _skyBoxData;
		public AssetReference skyBoxDataRef;
		public bool isNight;
		public bool skirmishSelectable = true;
		public Vector2 cloudShadowIntensityClamp;

		[Range(0.5f, 3)]
		public float cloudTilingMult = 1;

		[Range(0.5f, 3)]
		public float cloudSpeedMult = 1;

		[Range(0f, 0.3f)]
		public float airScattering = 0.25f;
		public Color airScatteringTint = Color.white;

		[Range(0f, 0.3f)]
		public float hazeScattering = 0.1f;

		[Range(-1f, 1f)]
		public float hazeDirectionality = 0.9f;

		[Space(10)]
		[Header("Color Correction")]
		public PostProcessProfile colorCorrectionProfile;
		public PostProcessProfile colorCorrectionProfile_Alt;

		[Space(10)]
		[Header("Weather")]
		public List<GameObject> weatherDataPrefabs;


		public SkyBoxData skyBoxData {
			get {
				if(!isLoaded)
					Prepare();

				return _skyBoxData;
			}
		}
		AsyncOperationHandle<SkyBoxData> skyBoxHandle;
		bool isLoaded;


		#region Lifecycle
		#endregion

		#region Methods
		public void Prepare() {
			if(isLoaded)
				return;

			AddressablesExtensions.LoadAssetSync(skyBoxDataRef, out skyBoxHandle);
			skyBoxHandle.WaitForCompletion();
			_skyBoxData = skyBoxHandle.Result;

			isLoaded = true;
		}

		public void Release() {
			if(!isLoaded)
				return;

			if(skyBoxHandle.IsValid())
				Addressables.Release(skyBoxHandle);

			isLoaded = false;
		}
		#endregion

		#region Handlers
		#endregion
	}
}
