/*
 * Declares an axis enum, a sphere contract and a bounds-test delegate. It also declares the
 * adapter contract that links objects of type T to a BVHTree<T>: it gives each object's position
 * and radius, and it maps, looks up and unmaps each object's leaf.
 */
using meldefen;
using UnityEngine;

namespace DataStructures
{
    public enum Axis
    {
        X,
        Y,
        Z,
    }

    public interface IBVHNodeAdapter<T>
    {
        BVHTree<T> BVH { get; set; }
        Vector3 GetObjectPos(T obj);
        float GetRadius(T obj);
        void MapObjectToBVHLeaf(T obj, BVHNode<T> leaf);
        void OnPositionOrSizeChanged(T changed);
        void UnmapObject(T obj);
        BVHNode<T> GetLeaf(T obj);
    }

    public interface ISphere
    {
        Vector3 Position { get; }
        float Radius { get; }
    }

    public delegate bool NodeTraversalTest(Bounds box);
}
