using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace MoreLinq
{
    /// <summary>
    /// Provides a common interface for inspection of collections that feature a
    /// count and can be accessed by index.
    /// </summary>
    internal interface IListLike<out T>
    {
        /// <summary>
        /// Covariant (out T), so it can be used only for read access by index.
        /// </summary>
        int Count { get; }
        T this[int index] { get; }
    }


}
