/*
 * Splits the level into horizontal sections along one ray cast at this object's height, with each
 * collider the ray crosses acting as a separator. OnScenePreload records the separators from left
 * to right. Update casts again every frame, moves separators to their current hit points and
 * merges neighboring sections wherever a recorded separator is no longer crossed. The static
 * queries map an x position to its section and tell whether two positions, or an agent's reachable
 * range, fall in the same merged section.
 */
using Ixralin.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SectionsManager : MonoBehaviour
{
    private void OnEnable()
    {
        EventManager.StartListening("ScenePreload", OnScenePreload);
    }

    private void OnDisable()
    {
        EventManager.StopListening("ScenePreload", OnScenePreload);
    }

    /// <summary>
    /// ~0 sets every bit, so by default the ray hits colliders on all layers.
    /// </summary>
    public LayerMask mask = ~0;
    public static SectionsManager Instance;

    /// <summary>
    /// Separator x positions in ascending order; n separators make n + 1 real sections, with
    /// section k lying between separators k - 1 and k.
    /// </summary>
    List<float> m_SeparatorX = new List<float>();
    List<bool> m_SeparatorBlocked = new List<bool>();
    /// <summary>
    /// For each real section, the id of the merged section it belongs to; equal ids mean no crossed
    /// separator lies between them.
    /// </summary>
    int[] m_DynamicSections;

    /// <summary>
    /// Maps each separator collider to its index so later casts can tell which separators are still
    /// crossed.
    /// </summary>
    Dictionary<Collider2D, int> m_ColliderToIndex = new Dictionary<Collider2D, int>();

    void Awake()
    {
        if (Instance)
        {
            Destroy(Instance.gameObject);
        }

        Instance = this;
    }

    void OnScenePreload()
    {
        m_SeparatorX.Clear();
        m_ColliderToIndex.Clear();


        // The ray starts at x = -1000 and runs right, so colliders lying wholly left of that are
        // never separators.
        RaycastHit2D[] hits = Physics2D.RaycastAll(new Vector2(-1000, transform.position.y), Vector2.right, Mathf.Infinity, mask);

        // Sorting by distance along a rightward ray puts the separators in ascending x, which
        // GetRealSection relies on.
        Array.Sort(hits, (RaycastHit2D x, RaycastHit2D y) =>
        {
            return x.distance.CompareTo(y.distance);
        });

        foreach (RaycastHit2D hit in hits)
        {
            m_ColliderToIndex[hit.collider] = m_SeparatorX.Count;
            m_SeparatorX.Add(hit.point.x);
        }

        m_DynamicSections = Enumerable.Range(0, m_SeparatorX.Count + 1).ToArray();
    }

    void Update()
    {
        if (m_SeparatorX.Count == 0)
        {
            return;
        }

        m_SeparatorBlocked = Enumerable.Repeat(false, m_SeparatorX.Count).ToList();

        RaycastHit2D[] hits = Physics2D.RaycastAll(new Vector2(-1000, transform.position.y), Vector2.right, Mathf.Infinity, mask);

        foreach (RaycastHit2D hit in hits)
        {
            if (m_ColliderToIndex.ContainsKey(hit.collider))
            {
                var index = m_ColliderToIndex[hit.collider];
                // Updates x so moving separators are tracked; a separator that is not hit keeps
                // its last x.
                m_SeparatorX[index] = hit.point.x;
                m_SeparatorBlocked[index] = true;
            }
        }
        //Recalculate dynamic sections
        int i = 0;
        int j = 1;
        // A section's id is the number of blocked separators to its left, and section 0 stays 0.
        // Example: blocked [true, false, true] gives ids [0, 1, 1, 2], which merges sections 1 and
        // 2.
        foreach (bool blocked in m_SeparatorBlocked)
        {
            if (blocked)
            {
                i++;
            }
            m_DynamicSections[j] = i;
            j++;
        }
    }

    void OnDrawGizmos()
    {
        if (m_SeparatorX.Count == 0)
        {
            return;
        }

        Vector2 previous = new Vector2(m_SeparatorX[0], transform.localPosition.y);
        bool color = true;
        // Draws each span between neighboring separators and flips the color when a section's id
        // differs from the previous one, so a merged run shares one color.
        for (int i = 1; i < m_DynamicSections.Length - 1; i++)
        {
            Vector2 next = previous;
            if (m_DynamicSections[i] != m_DynamicSections[i - 1])
            {
                color = !color;
            }
            next.x = m_SeparatorX[i];
            Debug.DrawLine(previous, next, color ? Color.green : Color.magenta);
            previous = next;
        }
    }

    public static bool AreConnected(Transform t1, Transform t2)
    {
        return AreConnected(t1.position.x, t2.position.x);
    }

    public static bool AreConnected(float x1, float x2)
    {
        if (!Instance)
        {
            return false;
        }

        int id1 = GetRealSection(x1);
        int id2 = GetRealSection(x2);
        return Instance.m_DynamicSections[id1] == Instance.m_DynamicSections[id2];
    }

    public static int GetRealSection(float x)
    {
        if (!Instance)
        {
            return 0;
        }

        // Counts the separators at or left of x, so a point exactly on a separator belongs to the
        // section on its right. Example: separators at 2, 5, 9 put both x = 5 and x = 6 in section
        // 2.
        int i = 0;
        foreach (float x_pos in Instance.m_SeparatorX)
        {
            if (x_pos > x)
            {
                break;
            }

            i++;
        }

        return i;
    }

    public static void GetCurrentRange(float agent_x, float agent_size_x, out float min_x, out float max_x)
    {
        // Example: separators 2, 5, 9 with ids [0, 1, 1, 2] and an agent at x = 6 of width 1. Real
        // section 2 has id 1, start walks back to 0 and end forward to 3, which selects separators
        // 2 and 9 and yields the range 2.5 to 8.5.
        var real_section = GetRealSection(agent_x);
        var section = Instance.m_DynamicSections[real_section];
        int start = real_section;
        // start ends on the nearest section to the left with another id, and separator start is
        // the left edge of the merged range; -1 means the range has no left edge.
        while (start >= 0 && Instance.m_DynamicSections[start] == section)
        {
            start--;
        }
        int end = real_section;
        while (end < Instance.m_DynamicSections.Length && Instance.m_DynamicSections[end] == section)
        {
            end++;
        }

        // A side with no separator becomes infinite and stays infinite after the size adjustment.
        min_x = start >= 0 ? Instance.m_SeparatorX[start] : float.NegativeInfinity;
        max_x = end - 1 < Instance.m_SeparatorX.Count ? Instance.m_SeparatorX[end - 1] : float.PositiveInfinity;

        //Takes into account the agent size
        min_x += agent_size_x * 0.5f;
        max_x -= agent_size_x * 0.5f;
    }
}
