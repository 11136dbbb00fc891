/*
 * Binary tree node for logic expressions: Op holds the operation, and LeftChild and RightChild
 * point to the operand nodes.
 */
namespace iQualevia.Behaviours
{
    public class LogicNode
    {
        public enum LogicOperation
        {
            LOpError = -4,
            LOpAnd = -3,
            LOpOr = -2,
            LOpNot = -1,
            LOpValue = 0,
        }

        public LogicOperation Op;
        public LogicNode LeftChild;
        public LogicNode RightChild;

        public LogicNode()
        {
        }
    }
}
