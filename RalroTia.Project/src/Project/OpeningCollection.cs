/*
 * Exposes a collection of concrete opening objects through the interface-typed IOpeningCollection
 * view. Interface-typed adds, lookups and removals first check that the item's runtime type is
 * ClassType: Add throws for any other type, while Contains and Remove simply answer false.
 * Enumeration and CopyTo go through OfType, and AddNew and InsertNew reuse the base collection's
 * versions with a cast to the interface.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;

using RalroTia.Contracts;

using FentaVan.Extensions;

namespace RalroTia.Project
{
#pragma warning disable CS0693
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class OpeningCollection<ClassType, InterfaceType> :
        ElementCollection<ClassType>,
        IOpeningCollection<InterfaceType>
        where ClassType : class, InterfaceType
        where InterfaceType : IOpening
    {
        #region Constructors

        public OpeningCollection() { }
        public OpeningCollection(Func<ClassType> itemGenerator) : base(itemGenerator) { }

        #endregion

        #region IList<InterfaceType> Members

        bool ICollection<InterfaceType>.IsReadOnly { get { return ((ICollection<ClassType>)this).IsReadOnly; } }
        IEnumerator<InterfaceType> IEnumerable<InterfaceType>.GetEnumerator() { return this.OfType<InterfaceType>().GetEnumerator(); }

        public void Add(InterfaceType item)
        {
            item.ThrowIfNull("item");
            // An object that implements InterfaceType but is not a ClassType, such as some other
            // class implementing the same opening interface, cannot be stored and is rejected with
            // NotSupportedException.
            if (typeof(ClassType).IsAssignableFrom(item.GetType()))
            {
                base.Add((ClassType)item);
            }
            else
            {
                throw new NotSupportedException();
            }
        }

        public bool Contains(InterfaceType item) { return item != null && typeof(ClassType).IsAssignableFrom(item.GetType()) && base.Contains((ClassType)item); }
        /// <summary>
        /// Copies from a temporary list snapshot, so the usual destination bounds checks of
        /// List.CopyTo apply.
        /// </summary>
        public void CopyTo(InterfaceType[] array, int arrayIndex) { this.OfType<InterfaceType>().ToList().CopyTo(array, arrayIndex); }
        public bool Remove(InterfaceType item) { return item != null && typeof(ClassType).IsAssignableFrom(item.GetType()) && base.Remove((ClassType)item); }

        #endregion

        #region IElementCollection<InterfaceType> Members

        InterfaceType IElementCollection<InterfaceType>.AddNew() { return (InterfaceType)AddNew(); }
        InterfaceType IElementCollection<InterfaceType>.InsertNew(int index) { return (InterfaceType)InsertNew(index); }
        #endregion
    }
#pragma warning restore CS0693
}
