/*
 * Serializable group of bloom tuning values: threshold, intensities, and separate horizontal and
 * vertical blur sizes.
 */
using UnityEngine;
using System;

[System.Serializable]
public class BloomSettings
{
    public float threshhold = 0.6f;
    public float intensity = 0.6f;
    public float intensityAlpha = 0.6f;

    public float blurSizeX = 1.0f;
    public float blurSizeY = 1.0f;
}
