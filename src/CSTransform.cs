/*
 * Replaces only the transform's x scale, keeping y and z.
 */
using UnityEngine;

public static class CSTransform
{
    public static void SetLocalScaleX(Transform t, float x)
    {
        t.localScale = new Vector3(x, t.localScale.y, t.localScale.z);
    }
}
