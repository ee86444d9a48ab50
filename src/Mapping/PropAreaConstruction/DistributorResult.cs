/*
 * Collects placed points for one distributable; distributors create one per distributable and
 * append to it as placements are accepted.
 */
using System.Collections.Generic;

namespace meldefen.Mapping.PropAreaConstruction
{

	public class DistributorResult
	{
		public IDistributable distributable;

		//points
		public List<DistributorPoint> DPts;
		
		public DistributorResult(IDistributable selectedObj)
		{
			distributable = selectedObj;
			DPts = new List<DistributorPoint>();
		}

		public void Add(DistributorPoint dpt)
		{
			DPts.Add(dpt);
		}
	}
}
