// Stand-in for Unity: UnityEngine.SpaceAttribute ([Space(10)] in the inspector; no effect here)
using System;

namespace UnityEngine;

[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
public class SpaceAttribute : Attribute
{
    public readonly float height;

    public SpaceAttribute() { height = 8f; }
    public SpaceAttribute(float height) { this.height = height; }
}
