/*
 * Describes a forest clearing asset. It holds decal and drape materials, tree and clutter
 * distributables, a blend offset, tree generation settings and clutter spacing.
 */
using meldefen;
using meldefen.Mapping;
using PropAreaConstruction = meldefen.Mapping.PropAreaConstruction;
using System.Collections.Generic;
using UnityEngine;

    [CreateAssetMenu(menuName = "Map/AreaParameters/ForestClearing")]
public class ForestClearingAreaParameters : AreaParametersBase
{
    public List<Material> decalMaterials;
    public Material drapeMat;
    public List<PropAreaConstruction.IDistributable> treeParameters;
    [Header("Clutter")]
    public List<PropAreaConstruction.IDistributable> clutterParameters;
    public float blendOffset = -10;

    [Header("Trees")]
    public bool genTrees = true;
    public float treesPer100m = 0.15f;
    public FloatRange treeScaleMod = new FloatRange(1, 1);


    /// <summary>
    /// No new header comes before these clutter values, so they appear under the Trees header in
    /// the inspector.
    /// </summary>
    public float clutterStep = 50f;
    public float clutterDisturb01 = 0.25f;
}
