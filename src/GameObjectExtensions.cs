using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class GameObjectExtensions
{
    /// <summary>
    /// Hierarchy path "Root/Child/Leaf"; persisters use it as their save key.
    /// </summary>
    public static string GetFullName(this GameObject go)
    {
        string name = go.name;
        for (Transform parent = go.transform.parent; parent != null; parent = parent.parent)
            name = parent.name + "/" + name;
        return name;
    }

    public static string GetFullName(this Component component)
    {
        return component.gameObject.GetFullName();
    }

    /// <summary>
    /// First T under the parent's children (this object included, with their children); a root
    /// object searches its own hierarchy.
    /// </summary>
    public static T GetComponentInSibling<T>(this GameObject go)
    {
        Transform parent = go.transform.parent;
        if (parent == null)
            return go.GetComponentInChildren<T>();

        for (int i = 0; i < parent.childCount; ++i)
        {
            T found = parent.GetChild(i).GetComponentInChildren<T>();
            if (found != null)
                return found;
        }
        return default;
    }

    public static T GetComponentInSibling<T>(this Component component)
    {
        return component.gameObject.GetComponentInSibling<T>();
    }

    /// <summary>
    /// Nearest T on the parents up the chain; the transform itself does not count.
    /// </summary>
    public static T GetFirstAncestor<T>(this Transform transform)
    {
        for (Transform parent = transform.parent; parent != null; parent = parent.parent)
        {
            T found = parent.GetComponent<T>();
            if (found != null)
                return found;
        }
        return default;
    }

    public static List<GameObject> GetChildren(this GameObject go)
    {
        var children = new List<GameObject>();
        for (int i = 0; i < go.transform.childCount; ++i)
            children.Add(go.transform.GetChild(i).gameObject);
        return children;
    }

    /// <summary>
    /// Every active MonoBehaviour that implements T.
    /// </summary>
    public static IEnumerable<T> FindObjectsOfInterface<T>()
    {
        return Object.FindObjectsOfType<MonoBehaviour>().OfType<T>();
    }
}
