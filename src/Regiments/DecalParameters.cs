/*
 * Asset of per-faction decal settings: national, air and regimental textures, the tactical number
 * style and length, and two display flags.
 */
using UnityEngine;
using Vector4 = UnityEngine.Vector4;
using Color = UnityEngine.Color;

namespace meldefen.Regiments {
    [CreateAssetMenu(menuName = "Gameplay/DecalParameters")]
    public class DecalParameters : ScriptableObject {
        public enum eTacNumType {
            Generic,
            FRG,
            SovRound,
            SovRect,
            BelgianYellow,
            US,
            FDR,
            FRG_Yellow, // Bundesheer Yellow
            SovStencil,
            Canada,
            /// <summary>
            /// Set to -1 so it lies outside the 0-based values of the other members.
            /// </summary>
            None = -1
        }

        [Header("Update the PlatoonTextureArrayManager accordingly! Use RegDecals_ not RegIcons!")]
        public Texture2D natDecal;
        [Header("Update the PlatoonTextureArrayManager accordingly! Use RegDecals_ not RegIcons!")]
        public Texture2D natAirDecal;

        [Header("Update the PlatoonTextureArrayManager accordingly! Use RegDecals_ not RegIcons!")]
        public Texture2D regDecal;

        public eTacNumType tacDecalType;

        public bool useAlternativeBoidModels;

        public bool FaceNatDecalForward;
        /// <summary>
        /// Range only limits the inspector slider to 2 through 5; the default is 3.
        /// </summary>
        [Range(2, 5)]
        public int tacNumLength = 3;
    }
}
