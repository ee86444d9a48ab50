/*
 * Describes a field variant that places haystacks. It uses the shared field settings plus haystack
 * distributables and the spacing between stacks and between rows, which default to 50 and 25.
 */
using meldefen.Mapping;
using PropAreaConstruction = meldefen.Mapping.PropAreaConstruction;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Map/AreaParameters/HaystackField")]
public class HaystackFieldAreaParameters : FieldAreaParametersBase
{
    [Header("Haystacks")]
    [Space(10)]
    public List<PropAreaConstruction.IDistributable> haystackParameters;
    public float distBetweenStacks = 50;
    public float distBetweenRows = 25;
}
