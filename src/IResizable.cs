using System.Collections;
using UnityEngine;

/// <summary>
/// Menu dont la taille peut être animée (affichage avec ou sans carte).
/// </summary>
public interface IResizable
{
    IEnumerator Resize(Vector2 pSize, float pDuration);
}
