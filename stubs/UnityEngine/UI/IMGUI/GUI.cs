// Stand-in for UnityEngine.GUI (immediate-mode GUI): keeps skin, colours, depth and matrix; draws
// nothing. Its controls answer the stand-in's mouse (OnGUI runs once a frame): a button is clicked
// and a toggle flips when the left button goes down inside it, a slider takes the value under the
// held left button.
namespace UnityEngine
{
    public enum ScaleMode { StretchToFill = 0, ScaleAndCrop = 1, ScaleToFit = 2 }

    public static partial class GUI
    {
        public static GUISkin skin { get; set; }
        public static int depth { get; set; }
        public static Color color { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        public static void Label(Rect position, string text) { }
        public static void Box(Rect position, string text) { }
        public static bool Button(Rect position, string text) { return Clicked(position); }
        public static bool Toggle(Rect position, bool value, string text) { return Clicked(position) ? !value : value; }
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
        {
            return Input.GetMouseButton(0) && position.Contains(mouse)
                ? Mathf.Lerp(leftValue, rightValue, Mathf.InverseLerp(position.xMin, position.xMax, mouse.x)) : value;
        }

        // GUI space has its origin at the top left of the screen, the mouse at the bottom left.
        static Vector2 mouse => new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
        static bool Clicked(Rect position) => Input.GetMouseButtonDown(0) && position.Contains(mouse);
        public static void DrawTexture(Rect position, Texture image) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { }
    }

    public static partial class GUIUtility
    {
        public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint)
        {
            AroundPivot(Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(scale.x, scale.y, 1)), pivotPoint);
        }

        public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
        {
            AroundPivot(Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0, 0, angle), Vector3.one), pivotPoint);
        }

        private static void AroundPivot(Matrix4x4 m, Vector2 pivot)
        {
            Vector3 p = new Vector3(pivot.x, pivot.y, 0);
            GUI.matrix = Matrix4x4.TRS(p, Quaternion.identity, Vector3.one) * m * Matrix4x4.TRS(-p, Quaternion.identity, Vector3.one) * GUI.matrix;
        }
    }
}
