/*
 * Holds the area and drape materials and the terrain reaction settings for a background area
 * asset.
 */
using meldefen.Regiments;
using UnityEngine;

[CreateAssetMenu(menuName = "Map/AreaParameters/Bkg")]
public class BkgAreaParameters : AreaParametersBase
{
    public Material areaMat;
    public Material drapeMat;
    public TerrainReactionParameters terrReactionParams;
}
