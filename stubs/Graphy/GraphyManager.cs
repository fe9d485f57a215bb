// Stand-in for Graphy's GraphyManager: only the module state and position enums that src/Tayx/Graphy/UI names, with no
// values, since nothing names one.
namespace Tayx.Graphy
{
    public class GraphyManager
    {
        public enum ModuleState
        {
        }

        public enum ModulePosition
        {
        }
    }
}
