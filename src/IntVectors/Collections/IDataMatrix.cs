using System.Collections;
using System.Collections.Generic;

namespace IntVectors.Collections
{
    /// <summary>
    /// Represents a two-dimensional collection of objects.
    /// </summary>
    public interface IDataMatrix2<T> : IEnumerable<T>
    {
        /// <summary>
        /// Gets the number of elements contained in the <see cref="IDataMatrix2{T}"/>.
        /// </summary>
        int Count { get; }
        /// <summary>
        /// Retrieves the size of the <see cref="IDataMatrix2{T}"/>.
        /// </summary>
        Vector2i Size { get; }
        /// <summary>
        /// Gets a value indicating whether the <see cref="IDataMatrix2{T}"/> is read-only.
        /// </summary>
        bool IsReadOnly { get; }

        /// <summary>
        /// Gets or sets the element at the specified index.
        /// </summary>
        T this[int x, int y] { get; set; }
        /// <summary>
        /// Gets or sets the element at the specified index.
        /// </summary>
        T this[Vector2i index] { get; set; }

        /// <summary>
        /// Calculates the position in 2d space based upon the index in 1d space.
        /// </summary>
        Vector2i IndexToPosition(int index);
        /// <summary>
        /// Calculates the index in 1d space based upon the position in 2d space.
        /// </summary>
        int PositionToIndex(Vector2i position);

        /// <summary>
        /// Resizes the 2 dimensional matrix at the specified width and height. Blank spaces are padded if the size is greater than the current size.
        /// </summary>
        void Resize(Vector2i newSize, T padding = default(T));

        /// <summary>
        /// Removes all items from the <see cref="IDataMatrix2{T}"/>.
        /// </summary>
        void Clear();

        /// <summary>
        /// Determines whether the <see cref="IDataMatrix2{T}"/> contains a specific value.
        /// </summary>
        bool Contains(T item);
    }

    #region IDataMatrix<T>

    /// <summary>
    /// Represents a three-dimensional collection of objects.
    /// </summary>
    public interface IDataMatrix3<T> : IEnumerable<T>
    {
        /// <summary>
        /// Gets the number of elements contained in the <see cref="IDataMatrix3{T}"/>.
        /// </summary>
        int Count { get; }
        /// <summary>
        /// Retrieves the size of the <see cref="IDataMatrix3{T}"/>.
        /// </summary>
        Vector3i Size { get; }
        /// <summary>
        /// Gets a value indicating whether the <see cref="IDataMatrix3{T}"/> is read-only.
        /// </summary>
        bool IsReadOnly { get; }

        /// <summary>
        /// Gets or sets the element at the specified index.
        /// </summary>
        T this[int x, int y, int z] { get; set; }
        /// <summary>
        /// Gets or sets the element at the specified index.
        /// </summary>
        T this[Vector3i index] { get; set; }

        /// <summary>
        /// Calculates the position in 3d space based upon the index in 1d space.
        /// </summary>
        Vector3i IndexToPosition(int index);
        /// <summary>
        /// Calculates the index in 1d space based upon the position in 3d space.
        /// </summary>
        int PositionToIndex(Vector3i position);

        /// <summary>
        /// Resizes the 3 dimensional matrix at the specified width, height and depth. Blank spaces are padded if the size is greater than the current size.
        /// </summary>
        void Resize(Vector3i newSize, T padding = default(T));

        /// <summary>
        /// Removes all items from the <see cref="IDataMatrix3{T}"/>.
        /// </summary>
        void Clear();

        /// <summary>
        /// Determines whether the <see cref="IDataMatrix3{T}"/> contains a specific value.
        /// </summary>
        bool Contains(T item);
    }

    #endregion
}
