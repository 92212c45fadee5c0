/*
 * Finds MonoBehaviours on a GameObject, or on it and its children, whose types implement a given
 * interface, and returns them as that interface. Each method throws a SystemException when T is
 * not an interface.
 */
using UnityEngine;
using System.Linq;

public static class GameObjectExtensions
{
    public static T[] GetInterfaces<T>(this GameObject gObj)
    {
        if (!typeof(T).IsInterface) throw new System.SystemException("Specified type is not an interface!");
        var monoBehaviours = gObj.GetComponents<MonoBehaviour>();
        // A component matches when T is among all the interfaces its type implements, inherited
        // ones included. The cast goes through object because T has no constraint, and results
        // keep the GetComponents order.
        return (from a in monoBehaviours where a.GetType().GetInterfaces().Any(k => k == typeof(T)) select (T)(object)a).ToArray();
    }

    public static T GetInterface<T>(this GameObject gObj)
    {
        if (!typeof(T).IsInterface) throw new System.SystemException("Specified type is not an interface!");
        // Returns the first match, or null when there is none.
        return gObj.GetInterfaces<T>().FirstOrDefault();
    }

    public static T GetInterfaceInChildren<T>(this GameObject gObj)
    {
        if (!typeof(T).IsInterface) throw new System.SystemException("Specified type is not an interface!");
        return gObj.GetInterfacesInChildren<T>().FirstOrDefault();
    }

    public static T[] GetInterfacesInChildren<T>(this GameObject gObj)
    {
        if (!typeof(T).IsInterface) throw new System.SystemException("Specified type is not an interface!");
        // GetComponentsInChildren also includes components on the object itself.
        MonoBehaviour[] mBs = gObj.GetComponentsInChildren<MonoBehaviour>();
        return (from a in mBs where a.GetType().GetInterfaces().Any(k => k == typeof(T)) select (T)(object)a).ToArray();
    }
}
