// Stand-in for UI Extensions' UILineRenderer: a UI graphic drawing a polyline through its points;
// keeps the points and settings, draws nothing.

namespace UnityEngine.UI.Extensions
{
    public partial class UILineRenderer : MaskableGraphic
    {
        public Vector2[] Points { get; set; } = new Vector2[0];
        public bool RelativeSize { get; set; }
        public float LineThickness { get; set; } = 2f;
        public bool drivenExternally;
    }
}
