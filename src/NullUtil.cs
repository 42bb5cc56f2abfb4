/// <summary>
/// Null checks that also treat destroyed engine objects as null, which a plain
/// object comparison does not.
/// </summary>
public static class NullUtil
{
    public static bool IsNull(object obj)
    {
        return obj == null || (obj is UnityEngine.Object unityObject && unityObject == null);
    }

    public static bool IsNotNull(object obj)
    {
        return !IsNull(obj);
    }
}
