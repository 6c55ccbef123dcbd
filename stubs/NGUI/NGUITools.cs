// Stand-in for the NGUI library's NGUITools, written from the callers in src/: helpers over the hierarchy.
using UnityEngine;

public static class NGUITools
{
    // The first T on the object or on its nearest parent that has one; null when none has.
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        for (Transform t = go ? go.transform : null; t != null; t = t.parent)
        {
            T c = t.GetComponent<T>();
            if (c) return c;
        }
        return null;
    }
}
