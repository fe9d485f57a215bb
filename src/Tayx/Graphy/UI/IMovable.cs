/*
 * Moves a Graphy module to a given ModulePosition value.
 */
namespace Tayx.Graphy.UI
{
    public interface IMovable
    {
        void SetPosition(GraphyManager.ModulePosition newModulePosition);
    }
}
