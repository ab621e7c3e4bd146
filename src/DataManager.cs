/*
 * Builds in-memory trees of DataNode objects from the JSON files that the download step leaves in
 * StreamingAssets, one set per language, and answers lookups by id or by path. Setup loads fr
 * first and then each other language; each file is parsed, its about.snapshot.id is read, and five
 * top-level sections are walked, each with its own path prefix. Walking takes two passes:
 * CreateDataInfoAndCount flattens the JSON tree into mInfos in parent-before-child order, then
 * CreateData builds and registers one node per entry and links it to the parent found by path.
 * Both indexes are keyed by language, then by id or by full path.
 */
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using SimpleJSON;
using UnityEngine;
using System;

public class DataManager
{
    #region variables statics
    /// <summary>
    /// Lazily created by GetInstance; the private constructor keeps other code from creating
    /// another instance.
    /// </summary>
    private static DataManager mInstance = null;

    public static DataManager GetInstance()
    {
        if (mInstance == null)
        {
            mInstance = new DataManager();
        }

        return mInstance;
    }
    #endregion

    #region consts
    private const string cMenuTag = "menu";
    private const string cLegendTag = "legend";
    private const string cDynamicScreenTag = "dynamic_screen";
    private const string cMobilityTag = "mobility";
    private const string cAboutTag = "about";
    private const string cSnapTag = "snapshot";
    private const string cIdTag = "id";
    private const string cNameMenuTag = "nom";
    private const string cEltsMenuTag = "fiches";
    private const string cMediaTag = "media";
    private const string cIdCardTag = "id";
    public const string cStyleTag = "type";
    public const string cGeometryTag = "geometry";

    #endregion

    /// <summary>
    /// totalNodes is reset at the start of every section in LoadAllInfos, while totalNodeLoaded
    /// keeps counting across sections and languages.
    /// </summary>
    private int totalNodes = 0;
    private int totalNodeLoaded = 0;
    /// <summary>
    /// Per language, nodes by id; CreateData skips an entry whose id is already present, so the
    /// first entry with a given id wins.
    /// </summary>
    private Dictionary<string, Dictionary<string, DataNode>> mAllNodesById = new Dictionary<string, Dictionary<string, DataNode>>();
    /// <summary>
    /// Per language, nodes by full path such as /a/b; GetNode falls back to this index when no id
    /// matches.
    /// </summary>
    private Dictionary<string, Dictionary<string, DataNode>> mAllNodesByUrl = new Dictionary<string, Dictionary<string, DataNode>>();

    /// <summary>
    /// Flat list filled by the first pass of LoadAllInfos and consumed by its second pass.
    /// </summary>
    private List<Info> mInfos = new List<Info>();

    private DataManager() { }

    public IEnumerator Setup()
    {
        // Only the id index is replaced here; mAllNodesByUrl keeps its entries until Reset is
        // called.
        mAllNodesById = new Dictionary<string, Dictionary<string, DataNode>>();

        var languages = Config.Flux.GetLanguages();
        var coroutine = CoroutineObject.GetInstance();
        yield return coroutine.StartCoroutine(LoadLanguage());
        // fr was loaded above, so it is taken out of the list to avoid loading it twice.
        languages.Remove("fr");

        foreach (var lang in languages)
        {
            yield return coroutine.StartCoroutine(LoadLanguage(lang));
        }
    }

    private IEnumerator LoadLanguage(string language = "fr")
    {
        LoadingManager.SetInfo("Chargements des langues (" + language + ")");
        var jsonDirPath = Path.Combine(Application.streamingAssetsPath, "json-" + language);
        var coroutine = CoroutineObject.GetInstance();
        // Every file in the folder is loaded, in the order Directory.GetFiles returns them.
        foreach (var file in Directory.GetFiles(jsonDirPath))
        {
            UnityEngine.Debug.Log("Chargement du fichier : " + file);
            yield return coroutine.StartCoroutine(LoadFile(file, language));
        }
    }

    private IEnumerator LoadFile(string path, string language)
    {
        LoadingManager.SetInfo("Chargement des fichiers (" + language + ")");
        yield return null;
        var stopWatch = new Stopwatch();
        stopWatch.Start();
        var str = File.ReadAllText(path);
        stopWatch.Stop();
        UnityEngine.Debug.Log("Lecture du fichier : " + stopWatch.ElapsedMilliseconds.ToString());
        stopWatch.Reset();
        stopWatch.Start();
        JSONNode appNode = JSON.Parse(str);
        stopWatch.Stop();
        string snapId = "";
        // A missing or malformed about.snapshot.id leaves snapId empty; the catch swallows any
        // error from the lookup.
        try
        {
            if (appNode[cAboutTag] != null && appNode[cAboutTag][cSnapTag] != null && appNode[cAboutTag][cSnapTag]["id"] != null)
            {
                snapId = appNode[cAboutTag][cSnapTag]["id"];
            }
        }
        catch { }

        var coroutine = CoroutineObject.GetInstance();
        // Each section gets its own path prefix, so an item a in the legend section lives at
        // /legend/a, while one in the menu lives at /a.
        yield return coroutine.StartCoroutine(LoadAllInfos(appNode[cMenuTag], language, "", snapId));
        yield return coroutine.StartCoroutine(LoadAllInfos(appNode[cLegendTag], language, "/legend", snapId));
        yield return coroutine.StartCoroutine(LoadAllInfos(appNode[cDynamicScreenTag], language, "/dynamicScreen", snapId));
        yield return coroutine.StartCoroutine(LoadAllInfos(appNode["satisfaction"], language, "/satisfaction", snapId));
        yield return coroutine.StartCoroutine(LoadAllInfos(appNode[cMobilityTag], language, "/mobility", snapId));
    }

    public IEnumerator LoadFileFromModule(string path, string language = "fr")
    {
        var str = File.ReadAllText(path);
        JSONNode appNode = JSON.Parse(str);

        // Only the menu section is read, and the nodes get snapshot id -1; the language
        // dictionaries are created by LoadAllInfos if they are absent.
        yield return CoroutineObject.GetInstance().StartCoroutine(LoadAllInfos(appNode[cMenuTag], language, "", "-1"));
    }

    private IEnumerator LoadAllInfos(JSONNode root, string language, string baseUrl = "", string snap = "")
    {
        if (!mAllNodesById.ContainsKey(language))
        {
            mAllNodesById.Add(language, new Dictionary<string, DataNode>());
        }
        if (!mAllNodesByUrl.ContainsKey(language))
        {
            mAllNodesByUrl.Add(language, new Dictionary<string, DataNode>());
        }

        // Each call starts from an empty mInfos and a zero count, so the two passes only see this
        // section.
        totalNodes = 0;
        mInfos.Clear();
        LoadingManager.SetInfo("Chargement des données");
        yield return null;
        for (int i = 0; i < root.Count; i++)
        {
            // Yielding the nested enumerator makes Unity run the whole recursive walk before the
            // second pass starts.
            yield return CreateDataInfoAndCount(root[i], baseUrl);
        }

        for (int i = 0; i < mInfos.Count; i++)
        {
            yield return null;
            // Entries are processed in the order the walk added them, so a parent is registered
            // before its children look it up by path. The yields spread the work over frames, and
            // completion climbs from 0 to (n-1)/n.
            CreateData(mInfos[i], language, snap);
            LoadingManager.SetSecondCompletion(((float)i) / mInfos.Count);
            yield return null;
        }

    }

    private IEnumerator CreateDataInfoAndCount(JSONNode jsonData, string url)
    {
        string id;
        // An item counts as real unless its virtual field is present and true. A virtual item is
        // not stored and does not extend url, so its children hang under the nearest real
        // ancestor's path.
        if (string.IsNullOrEmpty(jsonData["virtual"]) || !jsonData["virtual"].AsBool)
        {
            id = jsonData["id"];
            totalNodes++;
            // url here is the parent's path; for example, child b of a top-level item a is stored
            // with url /a.
            mInfos.Add(new Info(jsonData, url));
            // Children of this item receive the path extended by its id.
            url += "/" + id;
        }
        else
        {
            UnityEngine.Debug.Log("ignore : " + jsonData["name"]);
        }


        JSONNode menuNode = jsonData[cMenuTag];
        if (menuNode != null)
        {
            for (int i = 0; i < menuNode.Count; i++)
            {
                yield return CreateDataInfoAndCount(menuNode[i], url);
            }
        }

        // Only fiches is walked here; LoadData also accepts fiche.
        JSONNode fichesNode = jsonData[cEltsMenuTag];
        if (fichesNode != null)
        {
            for (int i = 0; i < fichesNode.Count; i++)
            {
                yield return CreateDataInfoAndCount(fichesNode[i], url);
            }

        }
    }

    private void CreateData(Info info, string language, string snap)
    {
        string id = info.Node["id"];
        // fullUrl is the parent path plus the id; for example, /a and b give /a/b.
        string fullUrl = info.URL + "/" + id;
        var name = info.Node["name"] != null ? "\n" + (string)info.Node["name"] : "";
        LoadingManager.SetInfo("Chargement des données : " + name + "," + language + " ");
        if (info.Node["copy_id"] != null)
        {//It's a copy of preexisting data
            // The source is found by copy_id (id first, then path) and copied under the node at
            // this entry's parent path; the copy takes the source's id with an underscore, not
            // this entry's id.
            DataNode nodeCopy = GetNode(info.Node["copy_id"], language);
            DuplicateData(nodeCopy, info.URL, language, GetNode(info.URL, language), snap);
        }
        else if (!mAllNodesById[language].ContainsKey(id))
        {
            name = info.Node["name"];

            if (string.IsNullOrEmpty(name))
            {
                name = info.Node[cNameMenuTag];
            }

            DataNode data = new DataNode(id, fullUrl, info.Node, name, snap);
            try
            {
                // A failure to build the map object is only logged; the node is still registered,
                // without a map object.
                data.MapObject = MapObject.CreateMapObject(data.Behaviour.WorldNode, data, data.Behaviour.WorldStyle);
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogWarning("Erreur à la création de l’item " + fullUrl + " : " + e.Message);
            }
            mAllNodesByUrl[language].Add(data.Url, data);
            mAllNodesById[language].Add(data.Id, data);

            //Parent
            DataNode parentNode = GetNode(info.URL, language);
            // If no node is found at the parent path, or that path is empty, the item stays
            // unattached.
            if (parentNode != null && !string.IsNullOrEmpty(info.URL))
            {
                parentNode.AddChild(data);
            }
            totalNodeLoaded++;
        }
    }

    /// <summary>
    /// Recursive variant of the walk. It builds a node, then its menu and fiches (or fiche)
    /// children, and registers the node only after its children, so entries deeper in the tree are
    /// indexed first.
    /// </summary>
    private void LoadData(JSONNode node, string url, string language, DataNode parentNode, string snap)
    {//Parcours l'arborescence JSON, génère les data correspondantes et les ajoute en tant qu'enfant de parentNode
        string id = node["id"];
        if (string.IsNullOrEmpty(id))
        {
            UnityEngine.Debug.LogError(url);
        }
        string fullUrl = url + "/" + id;
        // Completion uses totalNodes from the last LoadAllInfos call and the running
        // totalNodeLoaded count.
        float per = ((float)totalNodeLoaded) / totalNodes;
        LoadingManager.SetSecondCompletion(per);
        var name = node["name"] != null ? "\n" + (string)node["name"] : "";
        LoadingManager.SetInfo("Chargement des données(" + per.ToString("0%") + ")" + name + " ");
        if (node["copy_id"] != null)
        {//It's a copy of preexisting data
            // Unlike CreateData, the copy source is looked up in LanguageManager's current
            // language, not in language.
            DataNode nodeCopy = GetNode(node["copy_id"]);
            DuplicateData(nodeCopy, url, language, parentNode, snap);
        }
        else if (!mAllNodesById[language].ContainsKey(id))
        {
            name = node["name"];

            if (string.IsNullOrEmpty(name))
            {
                name = node[cNameMenuTag];
            }

            DataNode data = new DataNode(id, fullUrl, node, name, snap);
            try
            {
                data.MapObject = MapObject.CreateMapObject(data.Behaviour.WorldNode, data, data.Behaviour.WorldStyle);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogWarning("Erreur à la crétion de l’item " + fullUrl + " : " + e.Message);
            }
            JSONNode menuNode = node[cMenuTag];

            if (menuNode != null)
            {
                for (int i = 0; i < menuNode.Count; i++)
                {
                    LoadData(menuNode[i], fullUrl, language, data, snap);
                }
            }

            JSONNode fichesNode = node[cEltsMenuTag];

            if (fichesNode == null)
            {
                fichesNode = node["fiche"];
            }

            if (fichesNode != null)
            {
                for (int i = 0; i < fichesNode.Count; i++)
                {
                    LoadData(fichesNode[i], fullUrl, language, data, snap);
                }
            }
            mAllNodesByUrl[language].Add(data.Url, data);
            mAllNodesById[language].Add(data.Id, data);
            if (parentNode != null)
            {
                parentNode.AddChild(data);
            }
        }
        else
        {
            // A repeated id is not created again: its JSON children are merged into the existing
            // node, and that node is linked to this parent only once.
            DataNode existingData = mAllNodesById[language][id];
            JSONNode menuNode = node[cMenuTag];
            if (menuNode != null)
            {
                for (int i = 0; i < menuNode.Count; i++)
                {
                    LoadData(menuNode[i], fullUrl, language, existingData, snap);
                }
            }

            JSONNode fichesNode = node[cEltsMenuTag];

            if (fichesNode == null)
            {
                fichesNode = node["fiche"];
            }
            if (fichesNode != null)
            {
                for (int i = 0; i < fichesNode.Count; i++)
                {
                    LoadData(fichesNode[i], fullUrl, language, existingData, snap);
                }
            }

            if (parentNode != null && !parentNode.Children.Contains(existingData))
            {
                parentNode.AddChild(existingData);
            }
        }
        // Counted in every branch, including copies and repeated ids.
        totalNodeLoaded++;
    }

    private void DuplicateData(DataNode nodeToCopy, string url, string language, DataNode parent, string snap)
    {
        if (nodeToCopy == null)
        {//copy_id d'un item absent (ou chargé après) : pas de copie
            return;
        }
        // Copies get the source id plus an underscore; for example, source 42 under /a becomes id
        // 42_ at /a/42_, and its child 7 becomes 7_ at /a/42_/7_.
        string id = nodeToCopy.Id + "_";
        url += "/" + id;
        // The copy shares the source's JSONNode and name; only the id, path and snapshot id
        // differ.
        DataNode newCopy = new DataNode(id, url, nodeToCopy.JSONNode, nodeToCopy.Name, snap);

        try
        {
            newCopy.MapObject = MapObject.CreateMapObject(newCopy.Behaviour.WorldNode, newCopy, newCopy.Behaviour.WorldStyle);
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogWarning("Erreur à la création de l’item " + url + " : " + e.Message);
        }
        // Children are copied depth-first, each one placed under the new copy.
        for (int i = 0; i < nodeToCopy.Children.Count; i++)
        {
            DuplicateData(nodeToCopy.Children[i], url, language, newCopy, snap);
        }

        if (parent != null && !parent.Children.Contains(newCopy))
        {
            parent.AddChild(newCopy);
        }


        // Existing entries are kept, so a second copy of the same source leaves the id index
        // pointing at the first copy.
        if (!mAllNodesByUrl[language].ContainsKey(newCopy.Url))
        {
            mAllNodesByUrl[language].Add(newCopy.Url, newCopy);
        }
        if (!mAllNodesById[language].ContainsKey(newCopy.Id))
        {
            mAllNodesById[language].Add(newCopy.Id, newCopy);
        }
    }

    public List<DataNode> GetAllNode()
    {
        List<DataNode> allNodes = new List<DataNode>();
        // Only languages listed in the configuration are included, in that list's order.
        var languages = Config.Flux.GetLanguages();
        foreach (var lang in languages)
        {
            if (mAllNodesById.ContainsKey(lang))
            {
                allNodes.AddRange(mAllNodesById[lang].Values);
            }
        }
        return allNodes;
    }

    public List<DataNode> GetAllNode(string language)
    {
        List<DataNode> allNodes = new List<DataNode>();
        if (mAllNodesById.ContainsKey(language))
        {
            allNodes.AddRange(mAllNodesById[language].Values);
        }

        return allNodes;
    }

    public DataNode GetNode(string info)
    {
        return GetNode(info, LanguageManager.CurrentLanguage);
    }

    public DataNode GetNode(string info, string language)
    {
        if (mAllNodesById == null || !mAllNodesById.ContainsKey(language) || mAllNodesById[language] == null)
        {
            return null;
        }
        // One trailing slash is dropped, so /a/ matches /a.
        if (info.EndsWith("/"))
        {
            info = info.Substring(0, info.Length - 1);
        }
        Dictionary<string, DataNode> dicoId = mAllNodesById[language];

        // Ids are tried before paths, so a string that is both an id and a path resolves to the
        // node with that id.
        if (dicoId.ContainsKey(info))
        {
            return dicoId[info];
        }

        Dictionary<string, DataNode> dicoUrl = mAllNodesByUrl[language];
        if (dicoUrl.ContainsKey(info))
        {
            return dicoUrl[info];
        }
        return null;
    }

    public List<DataNode> GetNodeAndChildren(string url)
    {
        var res = new List<DataNode>();
        var node = GetNode(url);
        if (node != null)
        {
            // Breadth-first: the node, then its children level by level. A node reached through
            // two parents is listed once per path.
            var queue = new Queue<DataNode>();
            queue.Enqueue(node);

            while (queue.Count > 0)
            {
                var currentNode = queue.Dequeue();
                res.Add(currentNode);

                foreach (var child in currentNode.Children)
                {
                    queue.Enqueue(child);
                }
            }
        }
        return res;
    }

    public DataNode GetParentNode(DataNode node)
    {
        if (node == null)
        {
            return null;
        }
        // Drops the last path segment, so /a/b gives /a; the Url must contain a slash.
        return GetNode(node.Url.Substring(0, node.Url.LastIndexOf('/')));
    }

    /// <summary>
    /// Filters the current language's nodes by the runtime type of their MapObject; nodes without
    /// one are never included. The result is keyed by node id.
    /// </summary>
    public Dictionary<string, DataNode> GetAllNodeByMapObjectType<T>() where T : MapObject
    {
        Dictionary<string, DataNode> result = new Dictionary<string, DataNode>();
        if (mAllNodesById != null && mAllNodesById.ContainsKey(LanguageManager.CurrentLanguage))
        {
            foreach (var node in mAllNodesById[LanguageManager.CurrentLanguage])
            {
                if (node.Value.MapObject is T)
                {
                    result.Add(node.Key, node.Value);
                }
            }
        }

        return result;
    }

    public void Reset()
    {
        mAllNodesById.Clear();
        mAllNodesByUrl.Clear();
    }

    public void AddData(DataNode newData, string language)
    {
        // Dictionary.Add throws if the id or path is already present, and the lookup throws if the
        // language has no dictionaries yet; those are created by LoadAllInfos.
        mAllNodesById[language].Add(newData.Id, newData);
        mAllNodesByUrl[language].Add(newData.Url, newData);
    }

    /// <summary>
    /// Pairs an item's JSON with its parent's path, as captured by the first pass of LoadAllInfos.
    /// </summary>
    struct Info
    {
        public readonly JSONNode Node;
        public readonly string URL;

        public Info(JSONNode pNode, string pURL)
        {
            Node = pNode;
            URL = pURL;
        }
    }
}
