using System.Collections.Generic;
using meldefen.Mapping.Markup;

namespace meldefen.Mapping.PropAreaConstruction
{
	/// <summary>
	/// Places one randomly chosen distributable at each site point, using that point's TRS as it
	/// stands.
	/// </summary>
	public class ByPointsDistributor : DistributorBase, IDistributor
	{
		protected List<SitePoint> points;
		
		public ByPointsDistributor(List<SitePoint> points, List<IDistributable> distribParameter, IValidator validator = null)
		{
			this.points = points;
			this.validator = validator;
			distributables = distribParameter;
		}

		public List<DistributorResult> Distribute()
		{
			InitResultsList();

			// Each point gets one placement attempt. The validator in AddTRS can still reject it,
			// so the results may hold fewer entries than there are points.
			foreach (SitePoint p in points) 
			{
				ProcessPoint(p);
			}
			
			return distribResults;
		}

		/// <summary>
		/// Processes points one by one, adding the TRS matrix of each point for a randomly chosen distributable
		/// </summary>
		/// <param name="point">Markup point with generated TRS</param>
		protected virtual void ProcessPoint(SitePoint point)
		{
			IDistributable recipient = GetRandomObject();
			AddTRS(recipient, point.trs);
		}
	}
}
