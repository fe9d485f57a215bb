// Stand-in for Graphy's GraphyManager: only the module state and position enums that src/Tayx/Graphy/UI names.
namespace Tayx.Graphy
{
    public class GraphyManager
    {
        public enum ModuleState
        {
            FULL,
            TEXT,
            BASIC,
            BACKGROUND,
            OFF
        }

        public enum ModulePosition
        {
            TOP_RIGHT,
            TOP_LEFT,
            BOTTOM_RIGHT,
            BOTTOM_LEFT,
            FREE
        }
    }
}
