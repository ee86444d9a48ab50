/*
 * Base component for makers that turn an area's shapes into map path holders and remember what
 * they made. GetBaseShapes refreshes the shared AreaDataAggregator data and then asks the source
 * area for its shapes. AddShapesUnderFolder puts each new holder under a named child of a target
 * object and records both the holder and the folder, which ClearLastGen destroys and forgets. The
 * base Generate only empties both lists and destroys nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Clipper2Lib;

using UnityEngine;

using meldefen.Mapping.Markup.TensorShapes;

namespace meldefen.Mapping.Markup
{
    public abstract class BaseSubshapeMaker : MonoBehaviour
    {
        protected string    PassGUID;

        public  List<GameObject>
                            prevGen,
                            prevGenFolders;

        public virtual void Generate()
        {
            prevGen.Clear();
            prevGenFolders.Clear();
        }

        protected virtual List<MShape> GetBaseShapes(AreaBase sourceArea, MapPathProcessFunc procesFunc, MapPathRequestSettings reqSettings)
        {
            AreaDataAggregator.active.UpdateData();
            return sourceArea.GetMShapes(procesFunc, reqSettings);
        }

        protected virtual MapPathHolder AddShapesUnderFolder(GameObject targetObject, List<MShape> mShapes, List<MPath> paths, string folderName)
        {
            GameObject subfieldsFolder = LazyInit.FindOrInitObjectInHierarchy(folderName, targetObject);
            // A folder is recorded once even when several holders share it, so ClearLastGen
            // destroys each folder only once.
            if (!prevGenFolders.Contains(subfieldsFolder))
                prevGenFolders.Add(subfieldsFolder);

            MapPathHolder subfieldsHolder = MapPathHolderExtensions.MakeHolder(mShapes, paths, parentTr: subfieldsFolder.transform);

            prevGen.Add(subfieldsHolder.gameObject);

            return subfieldsHolder;
        }

        public void ClearLastGen()
        {
            if (!prevGen.IsNullOrEmpty())
            {
                prevGen.ForEach((go) => UnityEngine.Object.DestroyImmediate(go));
                prevGenFolders.ForEach((go) => UnityEngine.Object.DestroyImmediate(go));

                prevGen.Clear();
                prevGenFolders.Clear();
            }
        }
    }
}
