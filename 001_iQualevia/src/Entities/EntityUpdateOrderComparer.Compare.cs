/*
 * Orders entities by ascending UpdateOrder; equal orders compare equal.
 */
namespace iQualevia.Entities
{
    partial class EntityUpdateOrderComparer
    {
        public int Compare(Entity x, Entity y)
        {
            return x.UpdateOrder.CompareTo(y.UpdateOrder);
        }
    }
}
