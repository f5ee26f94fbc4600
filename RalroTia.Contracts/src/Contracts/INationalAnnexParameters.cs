/*
 * Resettable national annex parameters with a typed Clone beside ICloneable's.
 */
using System;
using System.ComponentModel;

namespace RalroTia.Contracts
{
    public interface INationalAnnexParameters : INotifyPropertyChanged, ICloneable
    {
        void SetDefault();

        INationalAnnexParameters Clone();
    }
}
