/*
 * A serializable test chosen by m_Check: a global or local boolean against a value or another
 * variable, an int compared by m_Comparator, the player's inventory holding an item amount, or a
 * MonobehaviourCondition component. Variable names beginning with "$" are looked up in the command
 * context first. DrawIf attributes show in the inspector only the fields the selected check reads.
 */
using Ixralin.Commands;
using UnityEngine;

namespace Ixralin
{
    [System.Serializable]
    public class Condition
    {
        /// <summary>
        /// Both names are resolved before the switch whether the check uses them or not; an
        /// unrecognised check logs an error and fails.
        /// </summary>
        public bool Check(Command.Context context)
        {
            string varname = GetVarNameWithContext(m_VarName, context);
            string varname2 = GetVarNameWithContext(m_VarName2, context);

            switch (m_Check)
            {
                case CheckType.GlobalBoolean:
                    return GlobalVars.Get<bool>(varname) == m_BoolValue;
                case CheckType.GlobalBooleans:
                    return GlobalVars.Get<bool>(varname) == GlobalVars.Get<bool>(varname2);
                case CheckType.GlobalInt:
                    return CheckVarComparison(GlobalVars.Get<int>(varname), m_IntValue);
                case CheckType.GlobalInts:
                    return CheckVarComparison(GlobalVars.Get<int>(varname), GlobalVars.Get<int>(varname2));
                case CheckType.LocalBoolean:
                    return m_LocalVars.GetVar<bool>(varname) == m_BoolValue;
                case CheckType.LocalInt:
                    return CheckVarComparison(m_LocalVars.GetVar<int>(varname), m_IntValue);
                case CheckType.CheckItem:
                    return CheckItem(m_ItemKey, m_ItemAmount);
                case CheckType.CheckMonobehaviour:
                    return m_MonobehaviourCondition.Check();

                default:
                    Debug.LogError("Condition: Unknown CheckType!");
                    return false;
            }

        }

        /// <summary>
        /// With a context holding target = door_open, "$target" reads the variable door_open; with
        /// a null context the name is kept as written, "$" included.
        /// </summary>
        string GetVarNameWithContext(string name, Command.Context context)
        {
            if (context != null && name.StartsWith("$"))
                return context.GetVar<string>(name.Substring(1));
            return name;
        }

        /// <summary>
        /// Fails when there is no player instance or it has no inventory controller; the parameters
        /// shadow the fields of the same name.
        /// </summary>
        bool CheckItem(string m_ItemKey, int m_ItemAmount)
        {
            var player = Gamekit2D.PlayerCharacter.PlayerInstance;
            if (player)
            {
                var inventory = player.InventoryController;
                if (inventory)
                {
                    return inventory.HasItem(m_ItemKey, m_ItemAmount);
                }
            }
            return false;
        }
        /// <summary>
        /// Compares value1 to value2, so Lower with 3 and 5 gives CompareTo below zero and returns
        /// true. An unknown comparator throws here instead of logging.
        /// </summary>
        bool CheckVarComparison<T>(T value1, T value2) where T : System.IComparable
        {
            int comparison = value1.CompareTo(value2);
            switch (m_Comparator)
            {
                case Comparator.Equal: return comparison == 0;
                case Comparator.NotEqual: return comparison != 0;
                case Comparator.Greater: return comparison > 0;
                case Comparator.GreaterOrEqual: return comparison >= 0;
                case Comparator.Lower: return comparison < 0;
                case Comparator.LowerOrEqual: return comparison <= 0;
                default: throw new UnityException("CheckComparison: Unknown type!");
            }
        }

        [SerializeField]
        CheckType m_Check = CheckType.GlobalBoolean;
        /// <summary>
        /// Unity stores enums by numeric value, so these numbers, not the member order, identify
        /// the saved choice.
        /// </summary>
        [System.Serializable]
        enum CheckType
        {
            GlobalBoolean = 10,
            GlobalBooleans = 11,

            GlobalInt = 20,
            GlobalInts = 21,

            LocalBoolean = 30,
            LocalInt = 40,

            CheckItem = 100,
            CheckMonobehaviour = 1000
        };

        [SerializeField]
        [DrawIf("m_Check", new CheckType[] { CheckType.GlobalBoolean, CheckType.GlobalBooleans, CheckType.GlobalInt, CheckType.GlobalInts, CheckType.LocalBoolean, CheckType.LocalInt })]
        string m_VarName = "";

        /// <summary>
        /// Second variable, used only by the checks that compare two globals.
        /// </summary>
        [SerializeField]
        [DrawIf("m_Check", new CheckType[] { CheckType.GlobalBooleans, CheckType.GlobalInts })]
        string m_VarName2 = "";

        [SerializeField]
        [DrawIf("m_Check", new CheckType[] { CheckType.GlobalBoolean, CheckType.LocalBoolean })]
        bool m_BoolValue = true;

        /// <summary>
        /// Holder of the local variables read by LocalBoolean and LocalInt.
        /// </summary>
        [SerializeField]
        [DrawIf("m_Check", new CheckType[] { CheckType.LocalBoolean, CheckType.LocalInt })]
        LocalVars m_LocalVars;

        [System.Serializable]
        enum Comparator { Equal, NotEqual, Lower, LowerOrEqual, Greater, GreaterOrEqual};
        [SerializeField]
        [DrawIf("m_Check", new CheckType[] { CheckType.GlobalInt, CheckType.GlobalInts, CheckType.LocalInt })]
        Comparator m_Comparator = Comparator.Equal;

        /// <summary>
        /// Right-hand side for GlobalInt and LocalInt comparisons.
        /// </summary>
        [SerializeField]
        [DrawIf("m_Check", new CheckType[] { CheckType.GlobalInt, CheckType.LocalInt })]
        int m_IntValue = 0;

        [DrawIf("m_Check", CheckType.CheckItem)]
        [SerializeField] string m_ItemKey;

        /// <summary>
        /// Quantity passed to the inventory's HasItem together with m_ItemKey.
        /// </summary>
        [DrawIf("m_Check", CheckType.CheckItem)]
        [SerializeField] int m_ItemAmount = 1;

        [DrawIf("m_Check", CheckType.CheckMonobehaviour)]
        [SerializeField] MonobehaviourCondition m_MonobehaviourCondition = default(MonobehaviourCondition);
    }
}
