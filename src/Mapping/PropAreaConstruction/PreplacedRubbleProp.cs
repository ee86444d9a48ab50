/*
 * LOD prop marker for rubble that covers another prop. When no parent prop is set, it looks one up
 * on its own object. It builds its matrix from that prop's position, rotation and distribution
 * size, then inflates the scale and caps its height.
 */
using System.Linq;
using meldefen.Mapping.Markup.MapPaths;
using meldefen.Math3d;
using Kino;
using UnityEngine;

namespace meldefen.Mapping.PropAreaConstruction
{
    [ExecuteInEditMode]
    public class PreplacedRubbleProp : PreplacedLODProp, IBlockPlaceable
    {
        public PreplacedLODProp parentProp;
        public float inflationCoeff = 1.1f;
        public float yCap = 3;

        void OnValidate()
        {
            // The lookup here runs only in the editor outside play mode; OnEnable repeats it in
            // every mode.
            if (!Application.isEditor || Application.isPlaying)
                return;
            if (parentProp == null)
                parentProp = GetComponent<PreplacedLODProp>();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (parentProp == null)
                parentProp = GetComponent<PreplacedLODProp>();
        }

        #region IBlockPlaceable

        bool IBlockPlaceable.IsSamePayload(IBlockPlaceable other)
        {
            var prop = other as PreplacedRubbleProp;
            if (prop == null)
                return false;
            return parameters == prop.parameters;
        }
        #endregion

        /// <summary>
        /// Example: scale (4,5,4) with inflationCoeff 1.1 and yCap 3 gives (4.4, min(5.5,3)=3,
        /// 4.4), and the position is raised by 0.01.
        /// </summary>
        protected Matrix4x4 DebrisTRSProc(Matrix4x4 trs)
        {
            var scaleOrig = trs._S();
            var scale = new Vector3(scaleOrig.x * inflationCoeff, Mathf.Min(scaleOrig.y * inflationCoeff, yCap), scaleOrig.z * inflationCoeff);
            return Matrix4x4.TRS(trs._T() + Vector3.up*0.01f, trs._R(), scale);
        }
        
        public override Matrix4x4 GetTRS()
        {
            // Scale is the parent's distribSize times the parent's overrideScale times this
            // marker's overrideScale.
            var trs = Matrix4x4.TRS(parentProp.transform.position, parentProp.transform.rotation, parentProp.parameters.distribSize*parentProp.overrideScale*overrideScale);
            return DebrisTRSProc(trs);
        }
    }
}
