/*
 * A test that a behaviour's logic expression names, read from a condition element of the
 * entity's XML.
 */
using System.Xml.Linq;

namespace iQualevia.Behaviours
{
    public abstract class Condition
    {
        public virtual void Initialize(IGameContext context)
        {
        }

        public virtual void Load(XElement xmlElement, bool readRealtimeData)
        {
        }

        public virtual void Reset()
        {
        }

        /// <summary>Whether the condition holds now.</summary>
        public abstract bool Check();

        /// <summary>Compares a value with a target by the method.</summary>
        public static bool Compare(int value, int target, ComparisionMethod method)
        {
            switch (method)
            {
                case ComparisionMethod.Equal: return value == target;
                case ComparisionMethod.NotEqual: return value != target;
                case ComparisionMethod.Less: return value < target;
                case ComparisionMethod.LessOrEqual: return value <= target;
                case ComparisionMethod.Greater: return value > target;
                default: return value >= target;
            }
        }
    }

    /// <summary>Tells whether the condition with that number, as a logic expression names it, holds now.</summary>
    public delegate bool CheckCondition(int conditionIndex);

    /// <summary>Tells whether there is a condition with that number, while an expression is read.</summary>
    public delegate bool ReceiveCondition(int conditionIndex);

    public enum ComparisionMethod
    {
        Equal,
        NotEqual,
        Less,
        LessOrEqual,
        Greater,
        GreaterOrEqual,
    }

    public enum RangeComparisionMethod
    {
        Inside,
        Outside,
    }

    /// <summary>
    /// How the first variable changes by the second: takes it, adds or subtracts it, takes the
    /// value at its index in the values, or takes a random one of the values, never the last pick.
    /// </summary>
    public enum ModifyMode
    {
        Set,
        Add,
        Subtract,
        ValueAt,
        Random,
    }

    public enum ActionMode
    {
        Show,
        Hide,
        Toggle,
    }
}
