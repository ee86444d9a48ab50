// Stand-in for DeepSky Haze's context: the list of haze settings (variants) of a zone.
using System;
using System.Collections.Generic;

namespace DeepSky.Haze
{
    [Serializable]
    public partial class DS_HazeContext
    {
        public List<DS_HazeContextItem> m_ContextItems = new List<DS_HazeContextItem> { new DS_HazeContextItem() };

        public DS_HazeContextItem GetItemAtIndex(int index)
        {
            return index >= 0 && index < m_ContextItems.Count ? m_ContextItems[index] : null;
        }
    }
}
