/*
 * Declares an empty interface in Ixralin.Inputs, so implementing it requires no members.
 */
namespace Ixralin.Inputs
{
    public interface IAllower
    {
    }
}
