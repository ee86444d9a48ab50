/*
 * Declares a parcel contract with shape, bounds, a generation number, and split methods for one or
 * many SplitLine values. It also declares a per-parcel predicate and a splitter that exposes its
 * final parcels and split lines.
 */
using System.Collections.Generic;
using UnityEngine;

namespace meldefen.Mapping.Parceling
{
    public interface IParcel
    {
        MShape shape { get; }
        Bounds bounds { get; }
        int generation { get; }
        List<IParcel> SplitParcel(SplitLine splitLine);
        List<IParcel> SplitParcel(List<SplitLine> splitLines);
    }

    public interface IParcelEndCondition
    {
        bool IsValid(IParcel parcel);
    }

    public interface ISplitter
    {
        List<IParcel> finalParcels { get; }
        List<SplitLine> finalSplitLines { get; }
    }
}
