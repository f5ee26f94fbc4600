using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace RalroTia.Contracts
{
	/// <summary>
	/// Collection that notifies changes and can create its own new elements.
	/// </summary>
	public interface IElementCollection<T> : ICollection<T>, IList, INotifyCollectionChanged
    {
        void Clear();

        /// <summary>
        /// Declared again so Count is not ambiguous between ICollection&lt;T&gt; and IList.
        /// </summary>
        new int Count { get; }

        /// <summary>
        /// Creates an element, appends it and returns it.
        /// </summary>
        T AddNew();

        /// <summary>
        /// Creates an element at the given index and returns it.
        /// </summary>
        T InsertNew(int index);
    }
}
