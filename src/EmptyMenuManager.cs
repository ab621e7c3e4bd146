/*
 * Menu manager that does nothing except log each requested navigation URL to the console.
 */
using UnityEngine;

public class EmptyMenuManager : MenuManager
{
    public override void NavigateTo(string url)
    {
        Debug.Log("Navigate to : " + url);
    }

    public override void Setup()
    {
    }

    public override void UpdateLanguage()
    {
    }
}
