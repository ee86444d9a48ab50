/*
 * Adds tree prop settings to the shared field parameters: a list of distributables, an on/off
 * switch and a rate.
 */
using meldefen.Mapping;
using PropAreaConstruction = meldefen.Mapping.PropAreaConstruction;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Map/AreaParameters/Field")]
public class FieldAreaParameters : FieldAreaParametersBase
{
    public List<PropAreaConstruction.IDistributable> treeParameters;
    /// <summary>
    /// The Trees header is attached to genTrees, so treeParameters appears above that heading in
    /// the inspector.
    /// </summary>
    [Header("Trees")]
    [Space(10)]
    public bool genTrees = true;
    public float treesPer100m = 0.15f;
}
