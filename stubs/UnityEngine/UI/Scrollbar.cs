// Stand-in for UnityEngine.UI.Scrollbar: keeps its direction, scrolls nothing.
namespace UnityEngine.UI
{
    public partial class Scrollbar : Selectable
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

        public Direction direction { get; set; }
    }
}
