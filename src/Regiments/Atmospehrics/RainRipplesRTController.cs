using UnityEngine;

using System.Collections.Generic;

namespace meldefen.Regiments.Atmospehrics {
	/// <summary>
	/// Keeps the rain effects registered with it alongside the ripple texture, shader and render
	/// target. The list is created in Awake, so Register and Unregister depend on Awake having run.
	/// </summary>
	public class RainRipplesRTController : MonoBehaviour {
		static RainRipplesRTController _active;
		/// <summary>
		/// Finds the first instance in the scene on first use and caches it; a destroyed instance
		/// compares equal to null in Unity, which triggers a new search.
		/// </summary>
		public static RainRipplesRTController active {
			get {
				if(_active == null)
					_active = FindObjectOfType<RainRipplesRTController>();

				return _active;
			}
		}

		public Texture2D RainRipples;
		public Shader rippleRTShader;

		[Header("Exposed for debug")]
		public RenderTexture RainRipplesRenderTexture;
		Material m_material;
		int RainSnowIntensityPID;
		int RippleAnimSpeedPID;
		int RippleTexturePID;

		List<RainWeatherEffect> effects;

		public void Register(RainWeatherEffect cwe) {
			effects.ExclAdd(cwe);
		}

		public void Unregister(RainWeatherEffect cwe) {
			effects.ExplRemove(cwe);
		}

		#region Lifecycle
		void Awake() {
			effects = new List<RainWeatherEffect>();
		}
		#endregion
	}
}
