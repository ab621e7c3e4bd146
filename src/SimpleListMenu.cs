using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Menu liste simple.
/// </summary>
public abstract class SimpleListMenu : BaseListBehavior
{
    #region Members
    /// <summary>Position de défilement mémorisée par donnée</summary>
    protected static Dictionary<DataNode, float> saveScrollPositionByData = new Dictionary<DataNode, float>();

    /// <summary>Items affichés</summary>
    protected List<IMenu<InfosEnum, InfosEnum>> mCurrentItems = new List<IMenu<InfosEnum, InfosEnum>>();
    #endregion

    public DataNode CurrentData { get; protected set; }

    protected virtual IEnumerator CreateAllItems()
    {
        throw new NotImplementedException();
    }

    public virtual IEnumerator OnClose()
    {
        throw new NotImplementedException();
    }

    public virtual void Select(DataNode pNode)
    {
        throw new NotImplementedException();
    }
}
