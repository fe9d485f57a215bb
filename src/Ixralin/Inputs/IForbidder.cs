/*
 * Declares an empty interface in Ixralin.Inputs, so an implementer need define nothing for it.
 */
namespace Ixralin.Inputs
{
    public interface IForbidder
    {
    }
}
