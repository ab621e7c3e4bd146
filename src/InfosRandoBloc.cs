using System;
using UnityEngine;

/// <summary>
/// Bloc de fiche randonnée : distance, durée et dénivelé.
/// </summary>
public class InfosRandoBloc : MonoBehaviour
{
    public void SetInfos(string pDistance, string pDistanceUnit, string pDuration, string pElevation)
    {
        throw new NotImplementedException();
    }

    public void SetColor(Color pBackgroundColor, string pTextStyle)
    {
        throw new NotImplementedException();
    }
}
