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
    }

    /// <summary>Tells whether the condition holds now.</summary>
    public delegate bool CheckCondition(Condition condition);

    /// <summary>Gives the condition that a logic expression names.</summary>
    public delegate Condition ReceiveCondition(string conditionName);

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

    public enum ModifyMode
    {
        Set,
        Add,
        Subtract,
    }

    public enum ActionMode
    {
        Show,
        Hide,
        Toggle,
    }
}
