/*
 * A prop asset made of several mesh and material pairs, each optionally moved by a matching
 * reference object's transform before preparation. Prepare builds normRenderDatas from those
 * pairs; when prepassMat is set, it adds after each pair a copy that draws the same mesh with
 * prepassMat in every material slot. renderDatas rebuilds this list whenever it is empty or holds
 * an invalid entry.
 */
using System;
using System.Collections.Generic;
using meldefen.Math3d ;
using meldefen.Meshing;
using UnityEngine;

namespace meldefen.Mapping.PropAreaConstruction
{
	[CreateAssetMenu(menuName = "Map/Props/MultiProp")]
	public class MultiPropParameters : PropParametersBase, IDistributable, IChunkable, IBlockPlaceable
	{
		[SerializeField] protected List<RenderData> _renderDatas;
		[SerializeField] protected List<GameObject> _optionalTRSrefGOs;

		[SerializeField] protected List<RenderData> normRenderDatas;
		
		public Material prepassMat = null;

		public virtual Vector3 distribSize
		{
			get
			{
				if (!useCustomScale) return renderDatas[0].mesh.bounds.size;
				return customScale;
			}
		}
		
		public virtual Vector3 visualSize
		{
			get
			{
				if (!useCustomScale) return Vector3.one;
				return customScale;
			}
		}

		public List<RenderData> renderDatas
		{
			get
			{
				if (normRenderDatas.IsNullOrEmpty() || normRenderDatas.Exists(rd => !rd.IsValid())) Prepare();

				return normRenderDatas;
			}
		}

		protected override void Prepare()
		{
			// With no source pairs the previous normRenderDatas is kept as it is.
			if (_renderDatas.IsNullOrEmpty()) return;
			
			normRenderDatas = new List<RenderData>();

			for (int i = 0; i < _renderDatas.Count; i++)
			{
				RenderData rD = _renderDatas[i];
				
				//skip during dev porcess
				if(rD.mesh == null || rD.materials.IsNullOrEmpty()) continue;
				
				// Reference objects match by index, and a skipped pair still uses up its index;
				// pairs beyond the reference list use the identity.
				Matrix4x4 trs = _optionalTRSrefGOs.Count <= i ? 
					            Matrix4x4.identity : 
					            _optionalTRSrefGOs[i].transform.localToWorldMatrix;
			
				Mesh normMesh = PrepareMesh(rD.mesh, trs);
				
				RenderData normData = new RenderData(normMesh, rD.materials);
				normRenderDatas.Add(normData);

				
				//Handle prepass pass 
				if (prepassMat != null)
				{
					List<Material> mats = new List<Material>();
					rD.materials.ForEach((m) => { mats.Add(prepassMat); });
					// With two valid pairs and a prepass material, the list holds four entries:
					// pair 0, its prepass copy, pair 1, its prepass copy.
					normRenderDatas.Add(new RenderData(normMesh, mats));
				}
			}
		}

		void GetScaleFromSource()
		{
			// customScale becomes a cube of the first source mesh's largest bounds dimension;
			// bounds (2,5,3) give (5,5,5).
			float size = _renderDatas[0].mesh.bounds.size._Max();
			customScale = new Vector3(size, size, size);
		}

		public static List<IDistributable> ToDistributableList(List<MultiPropParameters> parameters)
		{
			List<IDistributable> distr = new List<IDistributable>();
			parameters.ForEach((p) => { distr.Add(p); });
			return distr;
		}
		
		bool IBlockPlaceable.IsSamePayload(IBlockPlaceable other)
		{
			MultiPropParameters otherMulti = other as MultiPropParameters;
			if (otherMulti == null) return false;

			if (renderDatas.Count != otherMulti.renderDatas.Count) return false;

			for (int i = 0; i < renderDatas.Count; i++)
			{
				if (renderDatas[i].mesh != otherMulti.renderDatas[i].mesh) return false;
				if (!renderDatas[i].materials.HasSameContent(otherMulti.renderDatas[i].materials)) return false;
			}
			
			return true;
		}
	}
}
