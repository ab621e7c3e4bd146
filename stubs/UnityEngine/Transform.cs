// Stand-in for Unity: Transform (hierarchy, siblings, Find by path, local and world position/rotation/scale)
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

public class Transform : Component, IEnumerable
{
    internal Transform mParent;
    internal readonly List<Transform> mChildren = new List<Transform>();
    internal Vector3 mLocalPosition;
    internal Quaternion mLocalRotation = Quaternion.identity;
    internal Vector3 mLocalScale = Vector3.one;

    internal Transform()
    {
    }

    #region Hierarchy
    public Transform parent
    {
        get => mParent;
        set => SetParent(value, true);
    }

    public Transform root
    {
        get
        {
            Transform t = this;
            while (t.mParent is not null)
            {
                t = t.mParent;
            }
            return t;
        }
    }

    public int childCount => mChildren.Count;

    /// <summary>
    /// An index out of range throws the list's ArgumentOutOfRangeException here, whereas Unity
    /// throws a UnityException.
    /// </summary>
    public Transform GetChild(int index) => mChildren[index];

    public IEnumerator GetEnumerator()
    {
        for (int i = 0; i < mChildren.Count; i++)
        {
            yield return mChildren[i];
        }
    }

    public bool IsChildOf(Transform parent)
    {
        for (Transform t = this; t is not null; t = t.mParent)
        {
            if (ReferenceEquals(t, parent))
            {
                return true;
            }
        }
        return false;
    }

    public void SetParent(Transform parent) => SetParent(parent, true);

    public void SetParent(Transform parent, bool worldPositionStays)
    {
        if (IsNull(parent))
        {
            parent = null;
        }
        if (ReferenceEquals(parent, mParent))
        {
            return;
        }
        if (parent is not null && parent.IsChildOf(this))
        {
            Debug.LogError("SetParent: '" + name + "' can't be parented to its own child");
            return;
        }
        GameObject lGO = mGameObject;
        bool lWasActive = lGO.activeInHierarchy;
        Vector3 lPos = position;
        Quaternion lRot = rotation;
        Vector3 lScale = lossyScale;
        if (mParent is not null)
        {
            mParent.mChildren.Remove(this);
        }
        else
        {
            EngineState.Roots.Remove(lGO);
        }
        mParent = parent;
        if (parent is not null)
        {
            parent.mChildren.Add(this);
        }
        else if (lGO.mInScene)
        {
            EngineState.Roots.Add(lGO);
        }
        if (worldPositionStays)
        {
            rotation = lRot;
            Vector3 lParentScale = parent is not null ? parent.lossyScale : Vector3.one;
            mLocalScale = new Vector3(Div(lScale.x, lParentScale.x), Div(lScale.y, lParentScale.y), Div(lScale.z, lParentScale.z));
            position = lPos;
        }
        EngineState.OnActiveChanged(lGO, lWasActive);
    }

    private static float Div(float a, float b) => b == 0f ? a : a / b;

    /// <summary>Child by name, or by path "A/B/C" (inactive children included).</summary>
    public Transform Find(string n)
    {
        Transform lCurrent = this;
        foreach (string lPart in n.Split('/'))
        {
            Transform lNext = null;
            foreach (Transform lChild in lCurrent.mChildren)
            {
                if (lChild.name == lPart)
                {
                    lNext = lChild;
                    break;
                }
            }
            if (lNext is null)
            {
                return null;
            }
            lCurrent = lNext;
        }
        return lCurrent;
    }

    private List<Transform> SiblingsOrNull()
    {
        return mParent?.mChildren;
    }

    public void SetSiblingIndex(int index)
    {
        List<Transform> lSiblings = SiblingsOrNull();
        if (lSiblings != null)
        {
            lSiblings.Remove(this);
            lSiblings.Insert(System.Math.Clamp(index, 0, lSiblings.Count), this);
        }
        else if (EngineState.Roots.Remove(mGameObject))
        {
            EngineState.Roots.Insert(System.Math.Clamp(index, 0, EngineState.Roots.Count), mGameObject);
        }
    }

    public void SetAsFirstSibling() => SetSiblingIndex(0);

    public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
    #endregion

    #region Local values
    public virtual Vector3 localPosition
    {
        get => mLocalPosition;
        set => mLocalPosition = value;
    }

    public Quaternion localRotation
    {
        get => mLocalRotation;
        set => mLocalRotation = Quaternion.Normalize(value);
    }

    public Vector3 localScale
    {
        get => mLocalScale;
        set => mLocalScale = value;
    }

    public Vector3 localEulerAngles
    {
        get => mLocalRotation.eulerAngles;
        set => mLocalRotation = Quaternion.Euler(value);
    }
    #endregion

    #region World values
    public Vector3 position
    {
        get => mParent is not null ? mParent.TransformPoint(localPosition) : localPosition;
        set => localPosition = mParent is not null ? mParent.InverseTransformPoint(value) : value;
    }

    public Quaternion rotation
    {
        get => mParent is not null ? mParent.rotation * mLocalRotation : mLocalRotation;
        set => localRotation = mParent is not null ? Quaternion.Inverse(mParent.rotation) * value : value;
    }

    public Vector3 eulerAngles
    {
        get => rotation.eulerAngles;
        set => rotation = Quaternion.Euler(value);
    }

    /// <summary>
    /// This multiplies the local scales up the parent chain and ignores rotation. Unity derives the
    /// value from the world matrix, so the two can differ under a rotated parent with non-uniform
    /// scale.
    /// </summary>
    public Vector3 lossyScale => mParent is not null ? Vector3.Scale(mParent.lossyScale, mLocalScale) : mLocalScale;

    public Vector3 forward => rotation * Vector3.forward;

    public Vector3 up => rotation * Vector3.up;

    public Vector3 right => rotation * Vector3.right;

    public Vector3 TransformPoint(Vector3 p)
    {
        Vector3 lInParent = localPosition + mLocalRotation * Vector3.Scale(mLocalScale, p);
        return mParent is not null ? mParent.TransformPoint(lInParent) : lInParent;
    }

    public Vector3 InverseTransformPoint(Vector3 p)
    {
        Vector3 lInParent = mParent is not null ? mParent.InverseTransformPoint(p) : p;
        Vector3 v = Quaternion.Inverse(mLocalRotation) * (lInParent - localPosition);
        return new Vector3(Div(v.x, mLocalScale.x), Div(v.y, mLocalScale.y), Div(v.z, mLocalScale.z));
    }

    public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

    #endregion

    #region Moves
    public void Translate(Vector3 translation, Space relativeTo = Space.Self)
    {
        position += relativeTo == Space.World ? translation : TransformDirection(translation);
    }

    public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
    {
        Quaternion q = Quaternion.AngleAxis(angle, axis);
        rotation = relativeTo == Space.Self ? rotation * q : q * rotation;
    }

    public void RotateAround(Vector3 point, Vector3 axis, float angle)
    {
        Quaternion q = Quaternion.AngleAxis(angle, axis);
        position = point + q * (position - point);
        rotation = q * rotation;
    }

    public void LookAt(Transform target) => LookAt(target.position, Vector3.up);

    public void LookAt(Transform target, Vector3 worldUp) => LookAt(target.position, worldUp);

    public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);

    public void LookAt(Vector3 worldPosition, Vector3 worldUp)
    {
        Vector3 lDir = worldPosition - position;
        if (lDir.sqrMagnitude > 1e-12f)
        {
            rotation = Quaternion.LookRotation(lDir, worldUp);
        }
    }
    #endregion
}
