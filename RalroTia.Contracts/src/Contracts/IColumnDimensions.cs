using System;
using System.ComponentModel;

namespace RalroTia.Contracts
{
    /// <summary>
    /// Common base of the cross-section dimensions of every column shape.
    /// </summary>
    public interface IColumnDimensions : INotifyPropertyChanged, ICloneable
    {
    }
}
