/*
 * Declares a distributor that returns DistributorResult lists, with a set-only
 * DistributorPoint-to-DistributorPoint post-processing function.
 */
using System;
using System.Collections.Generic;

namespace meldefen.Mapping.PropAreaConstruction
{
    /// <summary>
    /// Distributes IChunkable
    /// </summary>
    public interface IDistributor
    {
        Func<DistributorPoint, DistributorPoint> DPTPostProcessFunc { set; }
        List<DistributorResult> Distribute();
    }
}
