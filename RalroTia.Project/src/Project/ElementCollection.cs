using System;
using System.Linq;
using System.ComponentModel;
using FentaVan.Extensions;

namespace RalroTia.Project
{
    /// <summary>
    /// A specialized collection class with types T having a public default constructor.
    /// </summary>
    /// <typeparam name="T">The type T of objects in this collection.</typeparam>
    [Serializable]
    [TypeConverter (typeof(ExpandableObjectConverter))]
    public class ElementCollection<T> : AbstractElementCollection <T>
    {
        /// <summary>
        /// Computed once per closed type T, so the constructor check below costs nothing per
        /// instance.
        /// </summary>
        private static readonly bool m_allowActivator;
        protected readonly Func <T> m_itemGenerator;
        static ElementCollection()
        {
            // True only for value types or concrete classes with a public parameterless constructor;
            // abstract types and interfaces would make Activator fail.
            m_allowActivator = (typeof (T).IsValueType || typeof (T).GetConstructors ().Any (constructorInfo => constructorInfo.GetParameters().Length == 0)) &&
                               typeof (T).IsAbstract == false &&
                               typeof (T).IsInterface == false;
        }

        public ElementCollection()
        {
         // The parameterless constructor rejects item types Activator cannot build, so AddNew
         // never fails later for that reason.
         if (m_allowActivator)
             {
             m_itemGenerator =  Activator.CreateInstance<T>;
             return;   
             }
         throw new NotSupportedException ();
        }

        /// <summary>
        /// Use this overload for types without a default constructor; a null generator is rejected
        /// at once.
        /// </summary>
        public ElementCollection(Func <T> itemGenerator)
        {
            m_itemGenerator = itemGenerator.ThrowIfNull("itemGenerator");
        }

        /// <summary>
        /// Adds a new item to the list.
        /// </summary>
        public override T AddNew ()
            {
            // The item is created before it is added, so a throwing generator leaves the list
            // unchanged.
            var item = m_itemGenerator ();
            Add (item);
            return item;
            }

        /// <summary>
        /// Inserts a new item to the list at the specified index.
        /// </summary>
        /// <param name="index">The index of the new item.</param>
        public override T InsertNew (int index)
            {
            var item = m_itemGenerator ();
            InsertItem (index, item);
            return item;
            }
        }
}
