/*
 * Describes a meadow area asset. It holds a decal material, tree and rock distributables and a
 * blend offset. Trees and rocks each get an on/off switch, a rate and a scale range.
 */
using meldefen;
using meldefen.Mapping;
using PropAreaConstruction = meldefen.Mapping.PropAreaConstruction;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Map/AreaParameters/Meadow")]
public class MeadowAreaParameters : AreaParametersBase
{
    public Material decalMaterial;
    public List<PropAreaConstruction.IDistributable> treeParameters;
    public List<PropAreaConstruction.IDistributable> rocksParameters;
    public float blendOffset = -10;

    [Header("Trees")]
    public bool genTrees = true;
    public float treesPer100m = 0.15f;
    public FloatRange treeScaleMod = new FloatRange(1, 1);

    [Header("Rocks")]
    public bool genRocks = true;
    public float rocksPer100m = 0.15f;
    public FloatRange rockScaleMod = new FloatRange(1, 1);
}
