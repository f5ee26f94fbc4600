/*
 * Adapts a collection of concrete ReinforcementLayer items to the interface-typed
 * IReinforcementLayerCollection. Interface calls map onto the base ElementCollection: adds accept
 * only ReinforcementLayer instances, while lookups and removals of other types return false.
 * Enumeration and copying upcast the stored items. AddNew also alternates the layer direction
 * relative to the last stored layer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using RalroTia.Contracts;
using FentaVan.Extensions;
using SellaVia.Measurement;

namespace RalroTia.Project
{
    /// <summary>
    ///     Represents a collection of <classref cref="ReinforcementLayer" /> elements.
    /// </summary>
    [Serializable]
    [SuppressMessage("Major Code Smell", "S2292:Trivial properties should be auto-implemented")]
    [SuppressMessage("Major Code Smell", "S2326:Unused type parameters should be removed")]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ReinforcementLayerCollection : ElementCollection<ReinforcementLayer>, IReinforcementLayerCollection
    {
        #region Implementation of IElementCollection<IReinforcementLayer>

        IEnumerator<IReinforcementLayer> IEnumerable<IReinforcementLayer>.GetEnumerator()
        {
            // Stored items are ReinforcementLayer, so OfType passes each item through in order and
            // only changes the element type.
            return this.OfType<IReinforcementLayer>().GetEnumerator();
        }

        /// <inheritdoc />
        public void Add(IReinforcementLayer item)
        {
            item.ThrowIfNull(nameof(item));
            // Subclasses of ReinforcementLayer pass; any other IReinforcementLayer implementation
            // throws NotSupportedException, since the base collection stores only
            // ReinforcementLayer.
            if (typeof(ReinforcementLayer).IsAssignableFrom(item.GetType()))
            {
                base.Add((ReinforcementLayer) item);
            }
            else
            {
                throw new NotSupportedException();
            }
        }

        /// <inheritdoc />
        public bool Contains(IReinforcementLayer item)
        {
            // Null and foreign implementations return false instead of throwing, because such an
            // item cannot be in the base collection.
            if (item == null)
            {
                return false;
            }
            return typeof(ReinforcementLayer).IsAssignableFrom(item.GetType()) && base.Contains((ReinforcementLayer) item);
        }

        /// <inheritdoc />
        public void CopyTo(IReinforcementLayer[] array, int arrayIndex)
        {
            // Copies through a temporary list; List.CopyTo throws ArgumentException when the array
            // has fewer than Count free slots from arrayIndex on.
            this.OfType<IReinforcementLayer>().ToList().CopyTo(array, arrayIndex);
        }

        /// <inheritdoc />
        public bool IsReadOnly => ((ICollection<ReinforcementLayer>) this).IsReadOnly;

        /// <inheritdoc />
        public bool Remove(IReinforcementLayer item)
        {
            if (item == null)
            {
                return false;
            }
            return typeof(ReinforcementLayer).IsAssignableFrom(item.GetType()) && base.Remove((ReinforcementLayer) item);
        }

        IReinforcementLayer IElementCollection<IReinforcementLayer>.AddNew()
        {
            var result = m_itemGenerator();
            // The direction alternates from the last layer: with [Horizontal, Vertical] the new
            // layer becomes Horizontal. An empty collection, or a last layer with another
            // direction, keeps the direction the generator produced.
            if (Count > 0)
            {
                var last = this.Cast<IReinforcementLayer>().Last();
                if (last.Direction == EReinforcementLayerDirection.Horizontal)
                {
                    result.Direction = EReinforcementLayerDirection.Vertical;
                }
                else if (last.Direction == EReinforcementLayerDirection.Vertical)
                {
                    result.Direction = EReinforcementLayerDirection.Horizontal;
                }
            }

            base.Add(result);
            return result;
        }

        IReinforcementLayer IElementCollection<IReinforcementLayer>.InsertNew(int index)
        {
            // Delegates to the base InsertNew, so inserted layers get no direction alternation.
            return InsertNew(index);
        }

        #endregion
    }
}
