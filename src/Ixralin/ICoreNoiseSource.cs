/*
 * Joins INoiseSource, INoiseSpot and IRangeX into one interface that adds nothing of its own.
 */
namespace Ixralin
{
    public interface ICoreNoiseSource : INoiseSource, INoiseSpot, IRangeX
    {
    }
}
