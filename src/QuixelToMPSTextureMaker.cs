/*
 * Holds inspector inputs: a name, seven source textures, fallback values, two flags and a
 * TextureSet result, and declares no methods.
 */
using UnityEngine;
using meldefen.Regiments;
using Unity.Collections;

namespace meldefen {
	public class QuixelToMPSTextureMaker: MonoBehaviour {

		public string texName  = "NA";
		[Space(4)]
		public Texture2D albedo     ;
		public Texture2D ao         ; public float aoFallback = 1f;
		[Space(4)]
		public Texture2D normal     ; 
		[Space(4)]
		public Texture2D metallic   ; [Space(3)] public float metallicFallback = 0f;
		/// <summary>
		/// With no initializer, the smoothness fallback defaults to 0.
		/// </summary>
		public Texture2D smoothness ; public float smoothnessFallback;
		public Texture2D camoMask   ; public float camoFallback = 1f;
		public Texture2D alpha      ; public float alphaFallback = 1f;
		public bool alphaToMask = true;
		public bool invertSourceSmoothness = true;
		[Space(8)]
		public TextureSet result;

	}
}
