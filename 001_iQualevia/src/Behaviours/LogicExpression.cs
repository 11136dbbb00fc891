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
        
        public LogicExpression(string sExpression, CheckCondition checkConditionMetod, 
                                ReceiveCondition receiveConditionMetod)
        {
            
        }
    }
}
