/*
 * Holds one adjustable factor, VmaxFactor, whose default of 3 the constructor applies through
 * SetDefault, and reports whether the factor departs from that default. Clone makes a copy by
 * serializing to XML and deserializing.
 */
using System;
using System.ComponentModel;
using FentaVan.Extensions;
using RalroTia.Contracts;

namespace RalroTia.Project
{
    public sealed class NationalAnnexParametersAs3600 : AbstractNotifyPropertyChanged, INationalAnnexParametersAs3600
    {
        #region Constructors

        public NationalAnnexParametersAs3600 ()
        {
            SetDefault ();
        }

        #endregion Constructors

        static readonly PropertyChangedEventArgs m_vmaxFactorArgs = EventExtensions.CreatePropertyChangedArgs<NationalAnnexParametersAs3600> (o => o.VmaxFactor);
        public double VmaxFactor
            {
            get { return m_vmaxFactor; }
            set
                {
                if (!Equals (m_vmaxFactor, value))
                    {
                    m_vmaxFactor = value;
                    firePropertyChangedEvent (m_vmaxFactorArgs);
                    }
                }
            }

        public bool HasChanges
            {
            // This is true once VmaxFactor differs from 3 by 0.001 or more: 3.0005 still counts as
            // the default, while 3.002 counts as changed.
            get { return !(Math.Abs (VmaxFactor - 3) < 0.001); }
            }

        #region ICloneable

        object ICloneable.Clone ()
            {
            return Clone ();
            }

        #endregion ICloneable

        /// <summary>
        /// SetDefault goes through the setter, so resetting from another value raises
        /// PropertyChanged. During construction the field starts at 0, so that first call always
        /// notifies.
        /// </summary>
        public void SetDefault ()
            {
            VmaxFactor = 3;
            }

        #region INationalAnnexParameters

        INationalAnnexParameters INationalAnnexParameters.Clone ()
            {
            return Clone ();
            }

        INationalAnnexParametersAs3600 INationalAnnexParametersAs3600.Clone ()
            {
            return Clone ();
            }

        #endregion INationalAnnexParameters

        public NationalAnnexParametersAs3600 Clone ()
            {
            // Only what the serializer writes out and reads back reaches the copy.
            return XmlSerializer<NationalAnnexParametersAs3600>.Deserialize (XmlSerializer<NationalAnnexParametersAs3600>.Serialize (this));
            }

        #region Fields

        private double m_vmaxFactor;

        #endregion Fields
        }
}
