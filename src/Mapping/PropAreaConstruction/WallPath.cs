/*
 * WallPath is an edit-mode component that holds wall parameters, a map path, and protected lists
 * of pole and wall matrices with their draw batches. Through IBlockPlaceable, two wall paths carry
 * the same payload when their parameters compare equal with ==, and any other kind of placeable
 * never matches. WallPathData pairs a required MPath with a list of opening positions.
 */
using meldefen.Mapping.Markup;
using meldefen.Mapping.Markup.MapPaths;
using System.Collections.Generic;
using UnityEngine;
using meldefen.Regiments.InstancedDrawers;

namespace meldefen.Mapping.PropAreaConstruction
{
    [ExecuteInEditMode]
    public class WallPath : MonoBehaviour, IBlockPlaceable
    {
        public WallParameters parameters;        
        public MapPath path;
        public bool debugDraw;

        // Internal
        protected List<Matrix4x4> poleTRSes, wallTRSes;
        protected DrawBatch wallBatch, poleBatch;

        bool IBlockPlaceable.IsSamePayload(IBlockPlaceable other)
        {
            var otherWallPath = other as WallPath;
            // A null or non-WallPath argument fails this cast, and the method returns false.
            if (otherWallPath == null)
                return false;

            return (parameters == otherWallPath.parameters);
        }
    }

    public class WallPathData
    {
        public MPath path;
        public List<Vector3> openings;

        public WallPathData(MPath path, List<Vector3> openings)
        {
            // Only the path is required. The openings list is stored by reference exactly as
            // given, null included.
            if (path == null)
                throw new System.ArgumentNullException("path");
            this.path = path;
            this.openings = openings;
        }
    }
}
