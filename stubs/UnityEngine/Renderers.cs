// Stand-in for Unity: Renderer, MeshRenderer, TrailRenderer, LineRenderer, Material and AnimationCurve as state holders; nothing is drawn
using System;
using System.Collections.Generic;

namespace UnityEngine;

public class Material : Object
{
    public Color color { get; set; } = Color.white;

    internal Material()
    {
        mName = "Default-Material";
    }

    public Material(Material source)
    {
        mName = source.mName;
        color = source.color;
    }
}

public class Renderer : Component
{
    private Material mMaterial;
    [NonSerialized]
    private bool mOwnsMaterial;

    public bool enabled { get; set; } = true;

    /// <summary>This renderer's own material: as Unity, a copy is made on first access when it is shared (e.g. after Instantiate).</summary>
    public Material material
    {
        get
        {
            if (!mOwnsMaterial)
            {
                mMaterial = mMaterial != null ? new Material(mMaterial) : new Material();
                mOwnsMaterial = true;
            }
            return mMaterial;
        }
        set
        {
            mMaterial = value;
            mOwnsMaterial = true;
        }
    }
}

public class MeshRenderer : Renderer
{
}

public class TrailRenderer : Renderer
{
    public float time { get; set; } = 5f;
    public float widthMultiplier { get; set; } = 1f;
    public AnimationCurve widthCurve { get; set; } = new AnimationCurve();

    public void Clear()
    {
    }
}

public class LineRenderer : Renderer
{
    public float widthMultiplier { get; set; } = 1f;
}

/// <summary>Only holds its keys (time, value).</summary>
[Serializable]
public class AnimationCurve
{
    private List<Vector2> mKeys = new List<Vector2>();

    public int AddKey(float time, float value)
    {
        int i = 0;
        while (i < mKeys.Count && mKeys[i].x < time)
        {
            i++;
        }
        if (i < mKeys.Count && mKeys[i].x == time)
        {
            return -1;
        }
        mKeys.Insert(i, new Vector2(time, value));
        return i;
    }
}
