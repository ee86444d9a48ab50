/*
 * Describes a mountain area asset. It holds slope and drape materials, terrain reaction settings,
 * and tree, rock and bush distributables. It also has height noise values and, for each prop kind,
 * a distribution step, disturbance and scale range.
 */
using System;
using meldefen;
using meldefen.Mapping;
using PropAreaConstruction = meldefen.Mapping.PropAreaConstruction;
using meldefen.Regiments;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenuAttribute(menuName = "Map/AreaParameters/Mountain")]
public class MountainAreaParameters : AreaParametersBase
{
    public Material slopeMat;
    public Material drapeMat;
    public TerrainReactionParameters terrReactionParams;

    [Space(3)] public List<PropAreaConstruction.IDistributable> treeParameters;
    [Space(3)] public List<PropAreaConstruction.IDistributable> rockParameters;
    [Space(3)] [Header("Total coverage bushes")] public List<PropAreaConstruction.IDistributable> bushParameters;

    [Space(3)] public float heightNoiseVal = -10;
    public float perlinStep = 50;

    /// <summary>
    /// The sliders allow steps of 5 to 25 for trees and rocks but 1 to 25 for bushes. Disturbance
    /// ranges from 0 to 5 for all three.
    /// </summary>
    [Range(5f, 25f)] public float treeDistribStep = 10f;
    [Range(0f, 5f)] public float treeDisturb01 = 2.5f;
    public FloatRange treeScaleMod = new FloatRange(1, 1);

    [Range(5f, 25f)] public float rockDistribStep = 10f;
    [Range(0f, 5f)] public float rockDisturb01 = 2.5f;
    public FloatRange rockScaleMod = new FloatRange(1, 1);

    [Range(1f, 25f)] public float bushDistribStep = 2f;
    [Range(0f, 5f)] public float bushDisturb01 = 2.5f;
    public FloatRange bushScaleMod = new FloatRange(1, 1);
}
