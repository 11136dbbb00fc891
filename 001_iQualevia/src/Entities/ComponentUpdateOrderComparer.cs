/*
 * IComparer over EntityComponent objects with one shared static Default instance, so callers can
 * sort without creating a new comparer each time.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using iQualevia.Extensions;

namespace iQualevia.Entities
{
    partial class ComponentUpdateOrderComparer : IComparer<EntityComponent>
    {
        public static readonly ComponentUpdateOrderComparer Default = new ComponentUpdateOrderComparer();
    }
}
