/*
 * Defines response outcomes (ok, cancel, error) and five direction options.
 */
using UnityEngine;

namespace Ixralin.Commands
{
    public enum eResponse { Ok, Cancel, Error };
    public enum eDirection { Left, Right, Bottom, Camera, Side};

}
