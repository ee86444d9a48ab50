/*
 * Holds shared settings for field-type areas: materials for fields and their dividers, bush
 * distributables, and how fields are subdivided and lined with bushes. Field assets derive from it
 * and add their own props.
 */
using meldefen;
using meldefen.Mapping;
using PropAreaConstruction = meldefen.Mapping.PropAreaConstruction;
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class FieldAreaParametersBase : AreaParametersBase
{
    public Material fieldMat;
    public Material drapeMat;
    public Material dividerMat;
    public Material dividerDrapeMat;
    public List<PropAreaConstruction.IDistributable> bushParameters;
    public float innerOffset = -10f;

    [Header("Subdivision")]
    [Space(10)]
    public bool subdivideFields = true;
    public FloatRange subdivX = new FloatRange(300f, 500f);
    public FloatRange subdivZ = new FloatRange(200f, 400f);
    public FloatRange dividerWidth = new FloatRange(0.5f, 1f);
    /// <summary>
    /// The inspector slider keeps the blend fraction between 0.1 and 0.8. Values assigned from code
    /// are not clamped by this attribute.
    /// </summary>
    [Range(0.1f, 0.8f)]
    public float dividerBlendFrac = 0.1f;

    [Header("Subdiv Bushes")]
    [Range(0, 1)]
    public float bushingChance = 0.1f;
    public FloatRange bushPathStep = new FloatRange(8, 16);
    public float bushPathScatter = 2;
    public FloatRange bushScaleMod = new FloatRange(1, 1);
}
