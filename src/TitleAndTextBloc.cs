using System;
using UnityEngine;

/// <summary>
/// Bloc de fiche : un titre et un texte.
/// </summary>
public class TitleAndTextBloc : MonoBehaviour
{
    public void SetInfos(string pTitle, string pText, string pTitleStyle, string pTextStyle)
    {
        throw new NotImplementedException();
    }
}
