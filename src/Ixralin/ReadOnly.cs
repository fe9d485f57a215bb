/*
 * Marker property attributes for a single read-only field and for the start and end of a read-only
 * group.
 */
using UnityEngine;

namespace Ixralin
{
    public class ReadOnlyAttribute : PropertyAttribute { }
    public class BeginReadOnlyGroupAttribute : PropertyAttribute { }
    public class EndReadOnlyGroupAttribute : PropertyAttribute { }
}
