/*
 * Bundles a list of shapes and a list of paths into one serializable container; the
 * optional-argument constructor replaces null lists with empty ones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace meldefen
{
    [Serializable]
    public class MPack
    {
        public List<MShape> shapes;
        public List<MPath> paths;

        public bool isEmpty {
            get { return paths.IsNullOrEmpty() && shapes.IsNullOrEmpty(); }
        }

        public MPack (List<MShape> shapes = null, List<MPath> paths = null)
        {
            this.paths = paths == null ? new List<MPath>() : paths;
            this.shapes = shapes == null ? new List<MShape>() : shapes;
        }
        /// <summary>
        /// Stores the given path list as is, with no null substitution, and always starts with an
        /// empty shape list.
        /// </summary>
        public MPack(List<MPath> paths)
        {
            this.paths = paths;
            this.shapes = new List<MShape>();
        }
    }
}
