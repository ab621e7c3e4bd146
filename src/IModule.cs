using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Interface commune des modules de l'application (composants activés par la configuration).
/// </summary>
public interface IModule
{
    IEnumerator Setup(Style pStyle, List<DataNode> pNodes, string pLanguage);
    void Activate();
    void Deactivate();
    bool SetMode(int pMode);
    void UpdateLanguage();
    void UpdateModule();
}
