/*
 * IComparer over Entity objects with one shared static Default instance, so callers can sort
 * without creating a new comparer each time.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using iQualevia.Extensions;

namespace iQualevia.Entities
{
    partial class EntityUpdateOrderComparer : IComparer<Entity>
    {
        public static readonly EntityUpdateOrderComparer Default = new EntityUpdateOrderComparer();
    }
}
