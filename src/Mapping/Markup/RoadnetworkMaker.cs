/*
 * Road network maker component that holds tracer settings, a source area, areas to cut by and a
 * target area. Its Generate override and tracer handler have empty bodies. CutShape subtracts the
 * cut shapes from the subject shapes with a clipper difference.
 */
using System.Collections.Generic;

using Clipper2Lib;

using UnityEngine;

using meldefen.Mapping.Markup.TensorShapes;

namespace meldefen.Mapping.Markup
{
    public class RoadnetworkMaker : BaseSubshapeMaker
    {
        [Header("Parameters")]
        public StreamlineTracerConfig
                            traceConfig;

        [Header("Source")]
        public AreaBase              sourceArea;

        public List<AreaBase>cutByAreas;

        [Header("Targets")]
        public AreaBase              targetArea;

        public override void Generate()
        {
        }

        private void TracerDoneHandler(StreamlineTracer tracer)
        {
        }

        private List<MShape> CutShape(List<MShape> subj, List<MShape> cut)
        {
            // With no cut shapes the caller's own subject list object is returned and the clipper
            // is never created.
            if (cut.Count == 0) return subj;

            ShapeClip clipper = new ShapeClip();
            subj.ForEach((s) => clipper.AddShape(s, ClipperShapeBase.PathType.Subject));
            cut.ForEach((s) => clipper.AddShape(s, ClipperShapeBase.PathType.Clip));

            clipper.Execute(ShapeClip.CutType.Diff);
            return clipper.result_mShapes;
        }

    }

}
