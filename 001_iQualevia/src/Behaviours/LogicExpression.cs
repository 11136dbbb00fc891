/*
 * Holds the root LogicNode of an expression built from a string, together with a CheckCondition
 * delegate and a ReceiveCondition delegate, all readonly and so fixed once construction ends.
 */
namespace iQualevia.Behaviours
{
    public class LogicExpression
    {
        private readonly LogicNode _rootNode;
        readonly CheckCondition _checkConditionMetod;
        readonly ReceiveCondition _receiveConditionMetod;
        
        private string _text;
        private int _position;

        /// <summary>
        /// Reads the expression: condition numbers joined by '|' (or), '&amp;' (and, binding tighter)
        /// and '!' (not), with parentheses. A malformed string, or a number that receiveConditionMetod
        /// does not know, gives a root of LOpError.
        /// </summary>
        public LogicExpression(string sExpression, CheckCondition checkConditionMetod, 
                                ReceiveCondition receiveConditionMetod)
        {
            _checkConditionMetod = checkConditionMetod;
            _receiveConditionMetod = receiveConditionMetod;
            _text = sExpression ?? "";
            _position = 0;
            LogicNode root = ParseOr();
            SkipSpaces();
            _rootNode = root == null || _position < _text.Length ? new LogicNode { Op = LogicNode.LogicOperation.LOpError } : root;
        }

        public bool IsValid
        {
            get { return _rootNode.Op != LogicNode.LogicOperation.LOpError; }
        }

        public bool Evaluate()
        {
            if (!IsValid)
                throw new System.InvalidOperationException("The logic expression is malformed");
            return Evaluate(_rootNode);
        }

        private bool Evaluate(LogicNode node)
        {
            switch (node.Op)
            {
                case LogicNode.LogicOperation.LOpAnd: return Evaluate(node.LeftChild) && Evaluate(node.RightChild);
                case LogicNode.LogicOperation.LOpOr: return Evaluate(node.LeftChild) || Evaluate(node.RightChild);
                case LogicNode.LogicOperation.LOpNot: return !Evaluate(node.LeftChild);
                default: return _checkConditionMetod((int)node.Op);
            }
        }

        private void SkipSpaces()
        {
            while (_position < _text.Length && char.IsWhiteSpace(_text[_position]))
                _position++;
        }

        private bool Accept(char c)
        {
            SkipSpaces();
            if (_position < _text.Length && _text[_position] == c)
            {
                _position++;
                return true;
            }
            return false;
        }

        private LogicNode ParseOr()
        {
            LogicNode left = ParseAnd();
            while (left != null && Accept('|'))
            {
                LogicNode right = ParseAnd();
                left = right == null ? null : new LogicNode { Op = LogicNode.LogicOperation.LOpOr, LeftChild = left, RightChild = right };
            }
            return left;
        }

        private LogicNode ParseAnd()
        {
            LogicNode left = ParseNot();
            while (left != null && Accept('&'))
            {
                LogicNode right = ParseNot();
                left = right == null ? null : new LogicNode { Op = LogicNode.LogicOperation.LOpAnd, LeftChild = left, RightChild = right };
            }
            return left;
        }

        private LogicNode ParseNot()
        {
            if (Accept('!'))
            {
                LogicNode operand = ParseNot();
                return operand == null ? null : new LogicNode { Op = LogicNode.LogicOperation.LOpNot, LeftChild = operand };
            }
            if (Accept('('))
            {
                LogicNode inner = ParseOr();
                return inner != null && Accept(')') ? inner : null;
            }
            SkipSpaces();
            int start = _position;
            while (_position < _text.Length && char.IsDigit(_text[_position]))
                _position++;
            int index;
            if (!int.TryParse(_text.Substring(start, _position - start), out index) || !_receiveConditionMetod(index))
                return null;
            // A value node's operation is the condition's number, LOpValue being the first.
            return new LogicNode { Op = (LogicNode.LogicOperation)index };
        }
    }
}
