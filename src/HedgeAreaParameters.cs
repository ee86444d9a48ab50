/*
 * Describes a hedge area asset. It holds the area material, mobility, navigation and cover types,
 * and tree distributables. It also has switches for the under-mesh and LOS blocks, and tree path
 * step, scatter and scale values.
 */
using meldefen;
using meldefen.Mapping;
using PropAreaConstruction = meldefen.Mapping.PropAreaConstruction;
using meldefen.Regiments;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Map/AreaParameters/Hedge")]
public class HedgeAreaParameters : AreaParametersBase
{
    public Material areaMat;
    /// <summary>
    /// These two fields have no initializer, so new assets start with each enum's default zero
    /// value.
    /// </summary>
    public eMobility mobility;
    public eNavType navType;
    [Space(5)] public List<PropAreaConstruction.IDistributable> treeParameters;
    public bool generateUndermesh = true;
    public float openPathWidth = 4;
    public float blendOffset = -4;

    [Space(5)] public bool generateLOSBlocks = true;
    public eCover cover = eCover.Forest;
    public FloatRange treePathStep = new FloatRange(8, 16);
    public float treePathScatter = 2;
    public FloatRange treeScaleMod = new FloatRange(1, 1);
}
