/*
 * Describes a forest area asset. It holds materials, tree and bush distributables, and blending
 * and layering values. It also sets the mobility and navigation type given to the area, and a
 * distribution step, disturbance and scale range for each prop kind.
 */
using System;
using meldefen;
using meldefen.Mapping;
using PropAreaConstruction = meldefen.Mapping.PropAreaConstruction;
using meldefen.Regiments;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Map/AreaParameters/Forest")]
public class ForestAreaParameters : AreaParametersBase
{
    public Material areaMat;
    [Space(5)] public Material farscapeMat;
    [Space(5)] public List<PropAreaConstruction.IDistributable> treeParameters;
    [Space(5)] public List<PropAreaConstruction.IDistributable> bushParameters;

    public float openPathWidth = 4;
    public float blendOffset = -30;
    public int layerCount = 6;
    public float perLayerOffset = 1;

    [Space(5)] public bool generateLOSBlocks = true;
    /// <summary>
    /// By default a forest is difficult ground with the forest navigation type. Each asset can
    /// change this in the inspector.
    /// </summary>
    public eMobility mobility = eMobility.Difficult;
    public eNavType navType = eNavType.Forest;

    /// <summary>
    /// The sliders limit both trees and bushes to steps of 5 to 25 and disturbance of 0 to 2.
    /// </summary>
    [Range(5f, 25f)] public float treeDistribStep = 10f;
    [Range(0f, 2f)] public float treeDisturb01 = 0.8f;
    public FloatRange treeScaleMod = new FloatRange(1f, 1f);

    [Range(5f, 25f)] public float bushDistribStep = 10f;
    [Range(0f, 2f)] public float bushDisturb01 = 0.8f;
    public FloatRange bushScaleMod = new FloatRange(1f, 1f);
}
