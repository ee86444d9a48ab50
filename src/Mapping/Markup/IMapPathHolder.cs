using System.Collections.Generic;

namespace meldefen.Mapping.Markup
{
    /// <summary>
    /// Entity that holds set of combined open and closed path.
    /// </summary>
    public interface IMapPathHolder
    {
        /// <summary> Gets maximum circle diametr that could pass given path. Is used to determine open shape's width. </summary>
        float GetOpenPathWidth();
        /// <summary>
        /// The settings overload controls which shapes are requested; the other overload filters by
        /// open and closed.
        /// </summary>
        List<MShape> GetMShapes(MapPathProcessFunc mapShapeProcessFunc, MapPathRequestSettings settings);
        List<MShape> GetMShapes(MapPathProcessFunc mapShapeProcessFunc = null, bool allowOpen = true, bool allowClosed = true);
    }
}

namespace meldefen.Mapping
{
    /// <summary>
    /// usePlayBounds defaults to false, meaning shapes are not limited to the play area.
    /// </summary>
    public delegate List<MShape> MapPathProcessFunc(List<MShape> mShapes, bool usePlayBounds = false);
}
