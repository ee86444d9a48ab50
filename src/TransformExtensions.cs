/*
 * Transform helpers that copy position, rotation and scale from another transform or a matrix,
 * destroy all children, and list descendants or direct children. GetAllChildren and GetAllChildGOs
 * walk every descendant through GetComponentsInChildren, while the Immediate variants enumerate
 * direct children only. With addSource set, the calling transform comes first in the list.
 */
using System.Collections.Generic;
using UnityEngine;

public static class TransformExtensions
{
    public static void SetLocalTRS(this Transform transform, Transform otherTransform)
    {
        transform.localPosition = otherTransform.localPosition;
        transform.localRotation = otherTransform.localRotation;
        transform.localScale    = otherTransform.localScale;
    }

    /// <summary>
    /// Values come from the matrix through _T, _R and _S and are applied as local values, relative
    /// to this transform's parent.
    /// </summary>
    public static void SetLocalTRS(this Transform transform, Matrix4x4 trs)
    {
        transform.localPosition = trs._T();
        transform.localRotation = trs._R();
        transform.localScale    = trs._S();
    }

    /// <summary>
    /// Position and rotation are written in world space, while scale goes to localScale.
    /// </summary>
    public static void SetTRS(this Transform transform, Matrix4x4 trs)
    {
        transform.position   = trs._T();
        transform.rotation   = trs._R();
        transform.localScale = trs._S();
    }

    public static void ClearChildren(this Transform transform)
    {
        // Object.Destroy is deferred to the end of the frame, so childCount stays the same during
        // the loop and indexing by i reaches each child.
        for (int i = 0; i < transform.childCount; ++i)
        {
            Object.Destroy(transform.GetChild(i).gameObject);
        }
    }
    public static void ClearChildrenImmediate(this Transform transform)
    {
        // DestroyImmediate detaches the child at once, so index 0 is always the next remaining
        // child and the loop ends when none are left.
        while (transform.childCount > 0)
        {
            Object.DestroyImmediate(transform.GetChild(0).gameObject);
        }
    }

    ///<summary> 
    ///Returns all children of the current transform. 
    ///<para>If includeInactive is true, the list will include all inactive objects, even if their parents are inactive as well.</para> 
    ///<para>If addSource is true, the let will add transform (invoker) to the return list as first member.</para> 
    ///</summary> 
    public static List<GameObject> GetAllChildGOs(this Transform transform, bool includeInactive = false, bool addSource = false)  
    {
        // GetComponentsInChildren puts this transform at index 0, which the loop from 1 skips. For
        // children A (holding A1) and B, the result contains A, A1 and B.
        var tfArr = transform.GetComponentsInChildren<Transform>(includeInactive);
        var result = new List<GameObject>(tfArr.Length - 1);

        if (addSource)
        {
            result.Add(transform.gameObject);
        }

        for (int i = 1; i < tfArr.Length; i++)
        {
            result.Add(tfArr[i].gameObject);
        }

        return result;
    }  
    public static List<Transform> GetAllChildren(this Transform transform, bool includeInactive = false, bool addSource = false)  
    {
        var tfArr = transform.GetComponentsInChildren<Transform>(includeInactive);
        var result = new List<Transform>(tfArr.Length - 1);

        if (addSource)
        {
            result.Add(transform);
        }

        for (int i = 1; i < tfArr.Length; i++)
        {
            result.Add(tfArr[i]);
        }

        return result;
    }  
    public static List<Transform> GetImmediateChildren(this Transform transform, bool includeInactive = false, bool addSource = false)  
    {
        var result = new List<Transform>();
         
        if (addSource)
        {
            result.Add(transform);
        }

        // Enumerating a Transform yields only its direct children, so in the same example this
        // returns A and B.
        foreach (Transform child in transform) //alternative way
        {
            if (child == transform) continue;
            result.Add(child);
        }

        return result;
    }
    public static List<GameObject> GetImmediateChildrenObjects(this Transform transform, bool includeInactive = false, bool addSource = false)  
    {
        var result = new List<GameObject>();
         
        if (addSource)
        {
            result.Add(transform.gameObject);
        }

        foreach (Transform child in transform) //alternative way
        {
            if (child == transform) continue;
            result.Add(child.gameObject);
        }

        return result;
    }
}
