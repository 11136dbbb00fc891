/*
 * Orders components by ascending UpdateOrder, as AddComponent inserts them.
 */
namespace iQualevia.Entities
{
    partial class ComponentUpdateOrderComparer
    {
        public int Compare(EntityComponent x, EntityComponent y)
        {
            return x.UpdateOrder.CompareTo(y.UpdateOrder);
        }
    }
}
