// Stand-in for Unity: Instantiate's deep copy of a GameObject tree, with the serialized fields copied and remapped into the copy
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine;

internal static class Cloner
{
    private const BindingFlags cFields = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    internal static Object Instantiate(Object pOriginal, Transform pParent, bool pWorldPositionStays)
    {
        if (Object.IsNull(pOriginal))
        {
            throw new ArgumentException("The Object you want to instantiate is null.");
        }
        GameObject lSource = pOriginal as GameObject ?? (pOriginal as Component)?.gameObject;
        if (lSource is null)
        {
            return pOriginal.CloneAsset();
        }
        Dictionary<Object, Object> lMap = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
        List<(Component, Component)> lPairs = new List<(Component, Component)>();
        GameObject lCopy = CopyTree(lSource, lMap, lPairs);
        lCopy.mName = lSource.mName + "(Clone)";
        foreach ((Component lFrom, Component lTo) in lPairs)
        {
            CopyFields(lFrom, lTo, lMap);
        }

        // place it, then bring it to life: registered in the scene, Awake/OnEnable on the active objects
        Transform lTr = lCopy.mTransform;
        if (Object.IsNull(pParent))
        {
            pParent = null;
        }
        if (pParent is not null)
        {
            lTr.mParent = pParent;
            pParent.mChildren.Add(lTr);
        }
        if (pWorldPositionStays && pParent is not null)
        {
            Transform lSrcTr = lSource.mTransform;
            lTr.rotation = lSrcTr.rotation;
            Vector3 lScale = lSrcTr.lossyScale, lParentScale = pParent.lossyScale;
            lTr.mLocalScale = new Vector3(Div(lScale.x, lParentScale.x), Div(lScale.y, lParentScale.y), Div(lScale.z, lParentScale.z));
            lTr.position = lSrcTr.position;
        }
        if (pParent is null || pParent.mGameObject.mInScene)
        {
            List<GameObject> lAll = EngineState.Subtree(lCopy, false);
            foreach (GameObject lGO in lAll)
            {
                EngineState.Register(lGO);
                foreach (Component lC in lGO.mComponents)
                {
                    if (lC is MonoBehaviour lMB)
                    {
                        EngineState.Behaviours.Add(lMB);
                    }
                }
            }
            if (lCopy.activeInHierarchy)
            {
                EngineState.Activate(lCopy);
            }
        }
        return lMap[pOriginal];
    }

    private static float Div(float a, float b) => b == 0f ? a : a / b;

    /// <summary>New objects and new components (field initializers run), same names, states and transform values.</summary>
    private static GameObject CopyTree(GameObject pSource, Dictionary<Object, Object> pMap, List<(Component, Component)> pPairs)
    {
        GameObject lCopy = new GameObject(pSource.mName, false);
        lCopy.mActiveSelf = pSource.mActiveSelf;
        Transform lSrcTr = pSource.mTransform;
        if (lSrcTr is RectTransform lSrcRect)
        {
            RectTransform lRect = lCopy.AddComponent<RectTransform>();
            lRect.mAnchorMin = lSrcRect.mAnchorMin;
            lRect.mAnchorMax = lSrcRect.mAnchorMax;
            lRect.mPivot = lSrcRect.mPivot;
            lRect.mAnchoredPosition = lSrcRect.mAnchoredPosition;
            lRect.mSizeDelta = lSrcRect.mSizeDelta;
        }
        Transform lTr = lCopy.mTransform;
        lTr.mLocalPosition = lSrcTr.mLocalPosition;
        lTr.mLocalRotation = lSrcTr.mLocalRotation;
        lTr.mLocalScale = lSrcTr.mLocalScale;
        pMap[pSource] = lCopy;
        pMap[lSrcTr] = lTr;
        foreach (Component lFrom in pSource.mComponents)
        {
            if (lFrom is Transform)
            {
                continue;
            }
            Component lTo = (Component)Activator.CreateInstance(lFrom.GetType(), true);
            lTo.mGameObject = lCopy;
            lCopy.mComponents.Add(lTo);
            if (lFrom is Behaviour lB)
            {
                ((Behaviour)lTo).mEnabled = lB.mEnabled;
            }
            pMap[lFrom] = lTo;
            pPairs.Add((lFrom, lTo));
        }
        foreach (Transform lChild in lSrcTr.mChildren)
        {
            GameObject lChildCopy = CopyTree(lChild.mGameObject, pMap, pPairs);
            lChildCopy.mTransform.mParent = lTr;
            lTr.mChildren.Add(lChildCopy.mTransform);
        }
        return lCopy;
    }

    #region Serialized fields
    /// <summary>
    /// Copies what Unity serializes: the public and [SerializeField] fields of the scripts (all fields of the engine's own types),
    /// not readonly, not [NonSerialized]. Object references into the copied tree are remapped.
    /// </summary>
    private static void CopyFields(object pFrom, object pTo, Dictionary<Object, Object> pMap, int pDepth = 0)
    {
        for (Type t = pFrom.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
        {
            bool lEngineType = t.Assembly == typeof(Object).Assembly;
            foreach (FieldInfo lField in t.GetFields(cFields))
            {
                if (lField.IsInitOnly || lField.IsLiteral || lField.IsDefined(typeof(NonSerializedAttribute), false))
                {
                    continue;
                }
                if (!lEngineType && !lField.IsPublic && !lField.IsDefined(typeof(SerializeField), false))
                {
                    continue;
                }
                if (TryCopy(lField.FieldType, lField.GetValue(pFrom), pMap, pDepth, out object lValue))
                {
                    lField.SetValue(pTo, lValue);
                }
            }
        }
    }

    /// <summary>The copy of a serializable value; false for what Unity does not serialize (delegates, dictionaries, events...): left as initialized.</summary>
    private static bool TryCopy(Type pType, object pValue, Dictionary<Object, Object> pMap, int pDepth, out object pCopy)
    {
        pCopy = null;
        if (typeof(Object).IsAssignableFrom(pType))
        {
            pCopy = pValue is Object o && pMap.TryGetValue(o, out Object lMapped) ? lMapped : pValue;
            return true;
        }
        // Any struct is copied whole here, whether or not it is [Serializable]; Unity serializes
        // only built-in structs and custom ones marked [Serializable].
        if (pType.IsPrimitive || pType.IsEnum || pType == typeof(string) || pType.IsValueType)
        {
            pCopy = pValue;
            return true;
        }
        // A UnityEvent field keeps its freshly initialized value in this stub, whereas Unity's
        // Instantiate copies its persistent listeners into the clone.
        if (pType.IsInterface || pType == typeof(object) || typeof(Delegate).IsAssignableFrom(pType)
            || typeof(Events.UnityEventBase).IsAssignableFrom(pType) || pDepth > 7)
        {
            return false;
        }
        if (pType.IsArray && pType.GetArrayRank() == 1)
        {
            Type lElement = pType.GetElementType();
            if (pValue is not Array lArray)
            {
                // A null array stays null in this stub; Unity's serializer has no null for arrays
                // or lists, so Unity's clone gets an empty one.
                return pValue == null;
            }
            Array lNew = Array.CreateInstance(lElement, lArray.Length);
            for (int i = 0; i < lArray.Length; i++)
            {
                if (!TryCopy(lElement, lArray.GetValue(i), pMap, pDepth + 1, out object lItem))
                {
                    return false;
                }
                lNew.SetValue(lItem, i);
            }
            pCopy = lNew;
            return true;
        }
        if (pType.IsGenericType && pType.GetGenericTypeDefinition() == typeof(List<>))
        {
            Type lElement = pType.GetGenericArguments()[0];
            if (pValue is not IList lList)
            {
                return pValue == null;
            }
            IList lNew = (IList)Activator.CreateInstance(pType);
            foreach (object lItem in lList)
            {
                if (!TryCopy(lElement, lItem, pMap, pDepth + 1, out object lItemCopy))
                {
                    return false;
                }
                lNew.Add(lItemCopy);
            }
            pCopy = lNew;
            return true;
        }
        // a [Serializable] class of the application or of the engine (not the BCL's collections)
        if (pType.IsClass && !pType.IsAbstract && pType.IsDefined(typeof(SerializableAttribute), false) && pType.Assembly != typeof(object).Assembly)
        {
            // A null [Serializable] class field stays null here, whereas Unity serializes it as a
            // new default instance, so the field is not null in Unity's clone.
            if (pValue == null)
            {
                return true;
            }
            object lNew = RuntimeHelpers.GetUninitializedObject(pType);
            ConstructorInfo lCtor = pType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            lCtor?.Invoke(lNew, null);
            CopyFields(pValue, lNew, pMap, pDepth + 1);
            pCopy = lNew;
            return true;
        }
        return false;
    }
    #endregion
}
