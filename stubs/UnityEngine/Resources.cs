// Stand-in for Unity: Resources (prefabs read from <dataPath>/Resources/<name>.prefab text files, placeholder sprites)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public static class Resources
{
    /// <summary>
    /// GameObject: the prefab's object tree, built once per name and kept out of the scene (Instantiate makes live copies);
    /// a Component type: that component on the prefab's root; Sprite: a blank placeholder named after the last path segment; else null.
    /// </summary>
    public static T Load<T>(string path) where T : Object
    {
        Type lType = typeof(T);
        // Object counts as a prefab request here, so Load<Object> and Load(path) find only .prefab
        // files, whereas Unity's Load returns whatever asset lies at the path.
        if (lType == typeof(GameObject) || lType == typeof(Object))
        {
            return LoadPrefab(path) as T;
        }
        if (typeof(Component).IsAssignableFrom(lType))
        {
            GameObject lPrefab = LoadPrefab(path);
            return lPrefab is null ? null : lPrefab.GetComponent<T>();
        }
        if (lType == typeof(Sprite))
        {
            // Every path gives a new blank 100x100 sprite, even a path with no asset behind it.
            // Unity returns null when nothing is found and returns the same asset on repeated
            // loads.
            return PlaceholderSprite(path) as T;
        }
        // Other asset types, such as Texture2D, always give null in this stub, whereas Unity loads
        // them when an asset of that type exists at the path.
        return null;
    }

    public static Object Load(string path) => Load<Object>(path);

    /// <summary>
    /// Nothing is unloaded here, whereas Unity frees assets that are no longer referenced and
    /// returns an operation that completes later.
    /// </summary>
    public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();

    private static Sprite PlaceholderSprite(string pPath)
    {
        string lName = pPath.Substring(pPath.LastIndexOf('/') + 1);
        Texture2D lTexture = new Texture2D(100, 100) { name = lName };
        return Sprite.Create(lTexture, new Rect(0, 0, lTexture.width, lTexture.height), new Vector2(0.5f, 0.5f));
    }

    private static GameObject LoadPrefab(string pPath)
    {
        if (EngineState.Prefabs.TryGetValue(pPath, out GameObject lCached))
        {
            return lCached;
        }
        string lFile = Path.Combine(Application.dataPath, "Resources", pPath + ".prefab");
        if (!File.Exists(lFile))
        {
            return null;
        }
        GameObject lPrefab;
        EngineState.BuildingAssetDepth++;
        try
        {
            lPrefab = PrefabReader.Build(pPath.Substring(pPath.LastIndexOf('/') + 1), lFile);
        }
        finally
        {
            EngineState.BuildingAssetDepth--;
        }
        EngineState.Prefabs[pPath] = lPrefab;
        return lPrefab;
    }
}

/// <summary>
/// The prefab text format: '#' comments; one line per object: `path : Component ... [field=path|value|path,path...] [size=W,H] [inactive]`;
/// `/` is the root; parents are made on the fly; every object gets a RectTransform filling its parent unless size= is given.
/// </summary>
internal static class PrefabReader
{
    private static Dictionary<string, List<Type>> sComponentTypes;

    internal static GameObject Build(string pName, string pFile)
    {
        GameObject lRoot = NewObject(pName, null);
        Dictionary<string, GameObject> lObjects = new Dictionary<string, GameObject> { [""] = lRoot };
        List<(Component, string, string, int)> lFields = new List<(Component, string, string, int)>();
        string[] lLines = File.ReadAllLines(pFile);
        for (int i = 0; i < lLines.Length; i++)
        {
            string lLine = lLines[i].Trim();
            if (lLine.Length == 0 || lLine.StartsWith("#"))
            {
                continue;
            }
            int lColon = lLine.IndexOf(':');
            string lPath = (lColon < 0 ? lLine : lLine.Substring(0, lColon)).Trim();
            GameObject lGO = GetOrCreate(lObjects, Normalize(lPath));
            string[] lTokens = lColon < 0 ? new string[0] : lLine.Substring(lColon + 1).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            Component lLast = null;
            foreach (string lToken in lTokens)
            {
                int lEq = lToken.IndexOf('=');
                if (lToken == "inactive")
                {
                    lGO.mActiveSelf = false;
                }
                else if (lToken.StartsWith("size="))
                {
                    string[] lWH = lToken.Substring(5).Split(',');
                    RectTransform lRect = (RectTransform)lGO.transform;
                    lRect.anchorMin = lRect.anchorMax = new Vector2(0.5f, 0.5f);
                    lRect.sizeDelta = new Vector2(ParseFloat(lWH[0], pFile, i), ParseFloat(lWH.Length > 1 ? lWH[1] : "", pFile, i));
                }
                else if (lEq > 0)
                {
                    if (lLast is null)
                    {
                        throw Error(pFile, i, "'" + lToken + "' must follow the component whose field it sets");
                    }
                    lFields.Add((lLast, lToken.Substring(0, lEq), lToken.Substring(lEq + 1), i));
                }
                else
                {
                    lLast = lGO.AddComponent(ResolveType(lToken, pFile, i));
                    if (lLast is null)
                    {
                        throw Error(pFile, i, "component " + lToken + " can't be added to '" + lPath + "' (one of its kind is already there)");
                    }
                }
            }
        }
        foreach ((Component lComponent, string lField, string lValue, int lLine) in lFields)
        {
            SetField(lComponent, lField, lValue, lObjects, pFile, lLine);
        }
        return lRoot;
    }

    private static string Normalize(string pPath) => pPath == "/" ? "" : pPath.Trim('/');

    private static GameObject NewObject(string pName, GameObject pParent)
    {
        GameObject lGO = new GameObject(pName, false);
        RectTransform lRect = lGO.AddComponent<RectTransform>();
        if (pParent is not null)
        {
            lRect.mParent = pParent.transform;
            pParent.transform.mChildren.Add(lRect);
        }
        lRect.anchorMin = Vector2.zero;
        lRect.anchorMax = Vector2.one;
        lRect.sizeDelta = Vector2.zero;
        lRect.anchoredPosition = Vector2.zero;
        return lGO;
    }

    private static GameObject GetOrCreate(Dictionary<string, GameObject> pObjects, string pPath)
    {
        if (pObjects.TryGetValue(pPath, out GameObject lGO))
        {
            return lGO;
        }
        int lSlash = pPath.LastIndexOf('/');
        GameObject lParent = GetOrCreate(pObjects, lSlash < 0 ? "" : pPath.Substring(0, lSlash));
        lGO = NewObject(pPath.Substring(lSlash + 1), lParent);
        pObjects[pPath] = lGO;
        return lGO;
    }

    /// <summary>A component type by simple name (or full name) in the loaded assemblies, Assembly-CSharp included.</summary>
    private static Type ResolveType(string pName, string pFile, int pLine)
    {
        if (sComponentTypes == null || !sComponentTypes.ContainsKey(pName))
        {
            IndexTypes();
        }
        if (!sComponentTypes.TryGetValue(pName, out List<Type> lTypes))
        {
            throw Error(pFile, pLine, "unknown component type '" + pName + "' (no class deriving from Component with that name in the loaded assemblies)");
        }
        if (lTypes.Count > 1)
        {
            throw Error(pFile, pLine, "component name '" + pName + "' is ambiguous: " + string.Join(", ", lTypes.Select(t => t.FullName)) + "; write the full name");
        }
        return lTypes[0];
    }

    private static void IndexTypes()
    {
        if (!AppDomain.CurrentDomain.GetAssemblies().Any(a => a.GetName().Name == "Assembly-CSharp"))
        {
            try
            {
                Assembly.Load(new AssemblyName("Assembly-CSharp"));
            }
            catch (Exception)
            {
                string lDll = Path.Combine(AppContext.BaseDirectory, "Assembly-CSharp.dll");
                if (File.Exists(lDll))
                {
                    Assembly.LoadFrom(lDll);
                }
            }
        }
        Dictionary<string, List<Type>> lIndex = new Dictionary<string, List<Type>>();
        foreach (Assembly lAssembly in AppDomain.CurrentDomain.GetAssemblies())
        {
            Type[] lTypes;
            try
            {
                lTypes = lAssembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                lTypes = e.Types.Where(t => t != null).ToArray();
            }
            foreach (Type t in lTypes)
            {
                if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition)
                {
                    foreach (string lKey in new[] { t.Name, t.FullName })
                    {
                        if (!lIndex.TryGetValue(lKey, out List<Type> lList))
                        {
                            lIndex[lKey] = lList = new List<Type>();
                        }
                        if (!lList.Contains(t))
                        {
                            lList.Add(t);
                        }
                    }
                }
            }
        }
        sComponentTypes = lIndex;
    }

    /// <summary>
    /// A public field or settable property: an object reference takes the object at the path
    /// (its GameObject, its Transform or its component of the member's type); a string, number, bool or enum takes the text.
    /// </summary>
    private static void SetField(Component pComponent, string pMember, string pValue, Dictionary<string, GameObject> pObjects, string pFile, int pLine)
    {
        Type lType = pComponent.GetType();
        FieldInfo lField = lType.GetField(pMember, BindingFlags.Instance | BindingFlags.Public);
        PropertyInfo lProperty = lField == null ? lType.GetProperty(pMember, BindingFlags.Instance | BindingFlags.Public) : null;
        if (lField == null && (lProperty == null || !lProperty.CanWrite))
        {
            throw Error(pFile, pLine, lType.Name + " has no public field or settable property '" + pMember + "'");
        }
        Type lMemberType = lField != null ? lField.FieldType : lProperty.PropertyType;
        object lValue;
        if (lMemberType.IsArray && typeof(Object).IsAssignableFrom(lMemberType.GetElementType()))
        {
            // an array of objects: their paths separated by commas
            string[] lPaths = pValue.Split(',');
            Array lArray = Array.CreateInstance(lMemberType.GetElementType(), lPaths.Length);
            for (int i = 0; i < lPaths.Length; i++)
            {
                lArray.SetValue(ObjectAt(lMemberType.GetElementType(), lPaths[i], pObjects, pFile, pLine, lType.Name + "." + pMember), i);
            }
            lValue = lArray;
        }
        else if (typeof(Object).IsAssignableFrom(lMemberType) || lMemberType.IsInterface)
        {
            lValue = ObjectAt(lMemberType, pValue, pObjects, pFile, pLine, lType.Name + "." + pMember);
        }
        else
        {
            try
            {
                lValue = lMemberType.IsEnum ? Enum.Parse(lMemberType, pValue) : Convert.ChangeType(pValue, lMemberType, CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                throw Error(pFile, pLine, "can't set " + lType.Name + "." + pMember + " (" + lMemberType.Name + ") to '" + pValue + "': " + e.Message);
            }
        }
        if (lField != null)
        {
            lField.SetValue(pComponent, lValue);
        }
        else
        {
            lProperty.SetValue(pComponent, lValue);
        }
    }

    /// <summary>The object at the path: its GameObject, its Transform or its component of type pType</summary>
    private static object ObjectAt(Type pType, string pPath, Dictionary<string, GameObject> pObjects, string pFile, int pLine, string pMember)
    {
        if (!pObjects.TryGetValue(Normalize(pPath), out GameObject lTarget))
        {
            throw Error(pFile, pLine, "no object at path '" + pPath + "' for " + pMember);
        }
        object lValue = pType == typeof(GameObject) ? lTarget : pType.IsInstanceOfType(lTarget.transform) ? lTarget.transform : lTarget.GetComponent(pType);
        if (lValue == null)
        {
            throw Error(pFile, pLine, "no " + pType.Name + " at '" + pPath + "' for " + pMember);
        }
        return lValue;
    }

    private static float ParseFloat(string pText, string pFile, int pLine)
    {
        if (!float.TryParse(pText, NumberStyles.Float, CultureInfo.InvariantCulture, out float lValue))
        {
            throw Error(pFile, pLine, "size=W,H expects two numbers");
        }
        return lValue;
    }

    private static Exception Error(string pFile, int pLine, string pMessage)
    {
        return new InvalidDataException(Path.GetFileName(pFile) + " line " + (pLine + 1) + ": " + pMessage);
    }
}
