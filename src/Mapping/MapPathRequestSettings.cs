/*
 * Value bundle of options for a map path request: whether open and closed paths are allowed, an
 * offset for open paths, and whether play bounds apply.
 */
namespace meldefen.Mapping
{
    public struct MapPathRequestSettings
    {
        public bool allowOpen;
        public bool allowClosed;
        public float openPathOffset;
        public bool usePlayBounds;

        /// <summary>
        /// Only openPathOffset is required. The defaults allow both path kinds and leave play
        /// bounds off.
        /// </summary>
        public MapPathRequestSettings(float openPathOffset, bool allowOpen = true, bool allowClosed = true,
            bool usePlayBounds = false)
        {
            this.allowOpen = allowOpen;
            this.allowClosed = allowClosed;
            this.openPathOffset = openPathOffset;
            this.usePlayBounds = usePlayBounds;
        }
    }
}
