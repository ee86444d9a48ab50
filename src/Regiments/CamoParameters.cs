/*
 * Asset holding a camo pattern texture with its tiling and base color, plus an overpaint texture
 * with separate tiling.
 */
using UnityEngine;

namespace meldefen.Regiments {
    [CreateAssetMenu(menuName = "Gameplay/CamoParameters")]
    public class CamoParameters : ScriptableObject {
        [Header("X,Y are tiling. Z,W are offset")]
        public Texture2D camoPattern;
        public Vector4 camoTiling;
        public Color camoBaseColor;

        [Space(10)]
        public Texture2D overpaint;
        public Vector4 overpaintTiling = Vector4.one;
    }
}
