/*
 * Holds a tree prop asset built from one source mesh and a material list, and turns it into a
 * single RenderData. Prepare runs from the base class on enable, and again whenever renderDatas
 * finds its list empty or holding an invalid entry. It rebuilds the prepared mesh from ampMesh and
 * wraps it with the materials. Distribution size comes from the raw source mesh bounds unless a
 * custom scale is set.
 */
using System.Collections.Generic;
using UnityEngine;
using meldefen.Meshing;

namespace meldefen.Mapping.PropAreaConstruction
{
	[CreateAssetMenu(menuName = "Map/Props/AmpTree")]
	public class AmpTreeParameters : PropParametersBase, IDistributable, IChunkable
	{
		public Mesh ampMesh;
		
		[SerializeField] protected Mesh _prepMesh;
		
		[SerializeField] protected List<Material> _materials;
		
		protected List<RenderData> _renderDatas;


		public virtual Vector3 distribSize
		{
			get
			{
				if (!useCustomScale) return ampMesh.bounds.size;
				return customScale;
			}
		}
		
		public Vector3 visualSize
		{
			get
			{
				if (!useCustomScale) return Vector3.one;
				return customScale;
			}
		}

		public Mesh prepMesh 
		{
			get
			{
				if (_prepMesh.IsNull()) _prepMesh = PrepareMesh(ampMesh);
				return _prepMesh;
			}
		}

		public List<Material> materials { get { return _materials; } }

		public List<RenderData> renderDatas
		{
			get
			{
				if (_renderDatas.IsNullOrEmpty() || _renderDatas.Exists(rd => !rd.IsValid() )) Prepare();
			
				return _renderDatas;
			}
		}

		protected override void Prepare()
		{
			if(ampMesh.IsNotNull())_prepMesh = PrepareMesh(ampMesh);
			
			_renderDatas = new List<RenderData>();
			
			_renderDatas.Add(new RenderData(prepMesh, materials));
		}

		public static List<IDistributable> ToDistributableList(List<AmpTreeParameters> treeParams)
		{
			List<IDistributable> distr = new List<IDistributable>();
			
			treeParams.ForEach((p) => { distr.Add(p); });
			
			return distr;
		}
	}
}
