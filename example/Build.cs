// The host's part: small builders the scenes and prefabs share, standing in for what the editor saved.
using System;
using UnityEngine;

public static class Build
{
    // Layers, as the project settings would name them.
    public const int Player = 8, PlayerAttack = 9, Enemy = 10, EnemyAttack = 11, ByEnemies = 12, ByPlayer = 13, Level = 14;

    /// <summary>A GameObject with the given components, under a parent, at a local position.</summary>
    public static GameObject Go(string name, Transform parent = null, Vector3 position = default(Vector3), params Type[] components)
    {
        var go = new GameObject(name);
        if (parent) go.transform.parent = parent;
        go.transform.localPosition = position;
        foreach (var t in components) go.AddComponent(t);
        return go;
    }

    public static T Add<T>(string name, Transform parent = null, Vector3 position = default(Vector3)) where T : Component
    {
        return Go(name, parent, position).AddComponent<T>();
    }

    /// <summary>Level geometry: a solid box on the level layer, rotated about z by angle degrees.</summary>
    public static BoxCollider Box(string name, Vector3 centre, Vector3 size, float angle = 0f)
    {
        var box = Add<BoxCollider>(name, null, centre);
        box.size = size;
        box.gameObject.layer = Level;
        box.transform.rotation = Quaternion.Euler(0, 0, angle);
        return box;
    }

    /// <summary>A blank placeholder clip with a name and a length, added to the Animation.</summary>
    public static AnimationClip Clip(Animation animation, string name, float length = 1f, WrapMode mode = WrapMode.Default)
    {
        var clip = new AnimationClip(name, length, mode);
        animation.AddClip(clip, name);
        return clip;
    }

    public static AudioClip Music(string name)
    {
        return new AudioClip(name, 120f);
    }

    public static UILabel Label(string name, Transform parent, string text = "")
    {
        var l = Add<UILabel>(name, parent);
        l.text = text;
        return l;
    }
}
