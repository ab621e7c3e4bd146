/*
 * Declares UnityEvent types carrying a Color or three float values.
 */
using System;
using UnityEngine.Events;
using UnityEngine;

[Serializable]
public class ColorChangedEvent : UnityEvent<Color> { }
public class HSVChangedEvent : UnityEvent<float, float, float> { }
