/*
 * Orders Vector3 values by z alone, ascending; x and y are ignored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Vector3MinZComparer : IComparer<Vector3>
{
    public int Compare(Vector3 v0, Vector3 v1)
    {
        return v0.z.CompareTo(v1.z);
    }
}
