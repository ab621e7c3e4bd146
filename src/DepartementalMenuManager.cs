using System;

/// <summary>
/// Manager des menus de l'arbo départementale.
/// </summary>
public class DepartementalMenuManager : MenuManager
{
    /// <summary>Facteur d'échelle de l'écran</summary>
    public static float ScreenScale { get; private set; }

    public override void Setup()
    {
        throw new NotImplementedException();
    }

    public override void NavigateTo(string pUrl)
    {
        throw new NotImplementedException();
    }

    public override void UpdateLanguage()
    {
        throw new NotImplementedException();
    }
}
