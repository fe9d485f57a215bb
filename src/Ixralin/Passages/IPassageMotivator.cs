/*
 * Extends IGetX and adds no members, so implementers owe only what IGetX asks for.
 */
namespace Ixralin.Passages
{
    public interface IPassageMotivator : IGetX
    {
    }
}
