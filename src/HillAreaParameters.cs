/*
 * Describes a hill area asset. It holds slope and drape materials, terrain reaction settings, and
 * tree and rock distributables. Top trees, bottom flora and rocks each get their own switch and
 * their own stepping, scatter or rate, and scale values.
 */
using meldefen;
using meldefen.Mapping;
using PropAreaConstruction = meldefen.Mapping.PropAreaConstruction;
using meldefen.Regiments;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

[CreateAssetMenu(menuName = "Map/AreaParameters/Hill")]
public class HillAreaParameters : AreaParametersBase
{
    public Material slopeMat;
    public Material drapeMat;
    /// <summary>
    /// addBottomFlora has no initializer, so bottom flora is off on new assets while top flora and
    /// rocks default to on.
    /// </summary>
    public bool addBottomFlora;
    public TerrainReactionParameters terrReactionParams;

    [Space(10)] public List<PropAreaConstruction.IDistributable> treeParameters;

    public List<PropAreaConstruction.IDistributable> rocksParameters;

    public bool addTopFlora = true;
    public float extraTessStep = 15;
    public FloatRange treePathStep = new FloatRange(8, 16);
    public float treePathScatter = 2;
    public FloatRange treeScaleMod = new FloatRange(1, 1);

    [Space(10)]
    public FloatRange bottomPathStep = new FloatRange(8, 16);
    public float bottomPathScatter = 2;
    public FloatRange bottomScaleMod = new FloatRange(1, 1);
    public float bottomCounterOffset = 12;

    [Space(10), Header("Rocks")] public bool genRocks = true;
    public float rocksPer100m = 0.15f;
    public FloatRange rockScaleMod = new FloatRange(1, 1);
}
