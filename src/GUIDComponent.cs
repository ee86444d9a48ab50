/*
 * Holds a GUID string, set to a fresh random value at construction.
 */
using System;
using UnityEngine;

public class GUIDComponent : MonoBehaviour
{
    public string GUID = Guid.NewGuid().ToString();
}
