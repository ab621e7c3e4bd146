/*
 * Attaches a MapObject and a clickability flag to its GameObject.
 */
using UnityEngine;

public class PritetroSelectable:MonoBehaviour
{
	public MapObject mapObj;
	public bool isClickable = true;
}
