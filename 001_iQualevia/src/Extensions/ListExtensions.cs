using System.Collections.Generic;

namespace iQualevia.Extensions
{
    public static class ListExtensions
    {
        /// <summary>Inserts after every item that does not come after it, so equal items keep their order.</summary>
        public static void InsertInOrder<T>(this List<T> list, T item, IComparer<T> comparer)
        {
            int index = list.Count;
            while (index > 0 && comparer.Compare(list[index - 1], item) > 0)
                index--;
            list.Insert(index, item);
        }
    }
}
