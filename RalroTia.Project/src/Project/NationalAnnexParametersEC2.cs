/*
 * Holds nine numeric design factors and one rail-length flag, each a notifying property.
 * SetDefault writes the reference values, and HasChanges compares every setting against those same
 * values. The constructor calls SetDefault, so a new instance starts at the reference set. Clone
 * round-trips the object through XmlSerializer, and every explicit interface Clone returns that
 * result. Keep SetDefault and HasChanges in step: a default changed in one but not the other makes
 * a fresh instance report changes.
 */
using System;
using System.ComponentModel;
using FentaVan.Extensions;
using RalroTia.Contracts;

namespace RalroTia.Project
{
    public class NationalAnnexParametersEC2 : AbstractNotifyPropertyChanged, INationalAnnexParametersEC2
        {
        #region Constructors

        public NationalAnnexParametersEC2 ()
            {
            SetDefault ();
            }

        #endregion Constructors

        /// <summary>
        /// Each property follows one pattern. Its arguments are created once per type, and its
        /// setter stores and notifies only when object.Equals says the value differs. Writing the
        /// current value raises nothing, and for doubles NaN counts as equal to NaN.
        /// </summary>
        static readonly PropertyChangedEventArgs m_betaCornerColumnArgs = EventExtensions.CreatePropertyChangedArgs<NationalAnnexParametersEC2> (o => o.BetaCornerColumn);
        public double BetaCornerColumn
            {
            get { return m_betaCornerColumn; }
            set
                {
                if (!Equals (m_betaCornerColumn, value))
                    {
                    m_betaCornerColumn = value;
                    firePropertyChangedEvent (m_betaCornerColumnArgs);
                    }
                }
            }
        
        static readonly PropertyChangedEventArgs m_betaEdgeColumnArgs = EventExtensions.CreatePropertyChangedArgs<NationalAnnexParametersEC2> (o => o.BetaEdgeColumn);
        public double BetaEdgeColumn
            {
            get { return m_betaEdgeColumn; }
            set
                {
                if (!Equals (m_betaEdgeColumn, value))
                    {
                    m_betaEdgeColumn = value;
                    firePropertyChangedEvent (m_betaEdgeColumnArgs);
                    }
                }
            }
        
        static readonly PropertyChangedEventArgs m_betaInternalColumnArgs = EventExtensions.CreatePropertyChangedArgs<NationalAnnexParametersEC2> (o => o.BetaInternalColumn);
        public double BetaInternalColumn
            {
            get { return m_betaInternalColumn; }
            set
                {
                if (!Equals (m_betaInternalColumn, value))
                    {
                    m_betaInternalColumn = value;
                    firePropertyChangedEvent (m_betaInternalColumnArgs);
                    }
                }
            }

        static readonly PropertyChangedEventArgs m_crdCFactorArgs = EventExtensions.CreatePropertyChangedArgs<NationalAnnexParametersEC2> (o => o.CrdCFactor);
        public double CrdCFactor
            {
            get { return m_crdCFactor; }
            set
                {
                if (!Equals (m_crdCFactor, value))
                    {
                    m_crdCFactor = value;
                    firePropertyChangedEvent (m_crdCFactorArgs);
                    }
                }
            }

        static readonly PropertyChangedEventArgs m_vMinFactorArgs  = EventExtensions.CreatePropertyChangedArgs<NationalAnnexParametersEC2> (o => o.VMinFactor );
        public double VMinFactor
            {
            get { return m_vMinFactor; }
            set
                {
                if (!Equals (m_vMinFactor, value))
                    {
                    m_vMinFactor = value;
                    firePropertyChangedEvent (m_vMinFactorArgs);
                    }
                }
            }
        
        static readonly PropertyChangedEventArgs m_k1FactorArgs = EventExtensions.CreatePropertyChangedArgs<NationalAnnexParametersEC2> (o => o.K1Factor);
        public double K1Factor
            {
            get { return m_k1Factor; }
            set
                {
                if (!Equals (m_k1Factor, value))
                    {
                    m_k1Factor = value;
                    firePropertyChangedEvent (m_k1FactorArgs);
                    }
                }
            }
        
        static readonly PropertyChangedEventArgs m_vRdMaxFactorArgs = EventExtensions.CreatePropertyChangedArgs<NationalAnnexParametersEC2> (o => o.VRdMaxFactor);
        public double VRdMaxFactor
            {
            get { return m_vRdMaxFactor; }
            set
                {
                if (!Equals (m_vRdMaxFactor, value))
                    {
                    m_vRdMaxFactor = value;
                    firePropertyChangedEvent (m_vRdMaxFactorArgs);
                    }
                }
            }
        
        static readonly PropertyChangedEventArgs m_factorOfDistanceArgs = EventExtensions.CreatePropertyChangedArgs<NationalAnnexParametersEC2> (o => o.FactorOfDistance);
        public double FactorOfDistance
            {
            get { return m_factorOfDistance; }
            set
                {
                if (!Equals (m_factorOfDistance, value))
                    {
                    m_factorOfDistance = value;
                    firePropertyChangedEvent (m_factorOfDistanceArgs);
                    }
                }
            }

        static readonly PropertyChangedEventArgs m_kMaxVRdcFactorArgs = EventExtensions.CreatePropertyChangedArgs<NationalAnnexParametersEC2> (o => o.KmaxVRdcFactor);
        public double KmaxVRdcFactor
            {
            get { return m_kMaxVRdcFactor; }
            set
                {
                if (!Equals (m_kMaxVRdcFactor, value))
                    {
                    m_kMaxVRdcFactor = value;
                    firePropertyChangedEvent (m_kMaxVRdcFactorArgs);
                    }
                }
            }

        static readonly PropertyChangedEventArgs m_railMinLengthFromColumnFaceArgs = EventExtensions.CreatePropertyChangedArgs<NationalAnnexParametersEC2> (o => o.RailMinLengthFromColumnFace);
        /// <summary>
        /// This is the only boolean setting; it takes part in HasChanges alongside the nine
        /// doubles.
        /// </summary>
        public bool RailMinLengthFromColumnFace
            {
            get { return m_railMinLengthFromColumnFace; }
            set
                {
                if (!Equals (m_railMinLengthFromColumnFace, value))
                    {
                    m_railMinLengthFromColumnFace = value;
                    firePropertyChangedEvent (m_railMinLengthFromColumnFaceArgs);
                    }
                }
            }

        public bool HasChanges
            {
            // This returns false only when every factor lies within tolerance of its default and
            // the rail flag is true. Tolerances are absolute: 0.001 for every double except
            // VMinFactor, which uses 0.0001. So VMinFactor at 0.0355 counts as changed, while
            // BetaCornerColumn at 1.5005 or VRdMaxFactor at 0.4995 does not. Setting only the rail
            // flag to false is enough to make this true.
            get { return !(Math.Abs (BetaCornerColumn - 1.5) < 0.001 &&
                           Math.Abs (BetaEdgeColumn - 1.4) < 0.001 &&
                           Math.Abs (BetaInternalColumn - 1.15) < 0.001 &&
                           Math.Abs (CrdCFactor - 0.18) < 0.001 &&
                           Math.Abs (VMinFactor - 0.035) < 0.0001 &&
                           Math.Abs (K1Factor - 0.1) < 0.001 &&
                           Math.Abs (VRdMaxFactor - 0.5) < 0.001 &&
                           Math.Abs (FactorOfDistance - 1.5) < 0.001 &&
                           Math.Abs (KmaxVRdcFactor - 2) < 0.001 &&
                           RailMinLengthFromColumnFace); }
            }

        #region ICloneable

        object ICloneable.Clone ()
            {
            return Clone ();
            }

        #endregion ICloneable

        /// <summary>
        /// The values are written through the setters, so subscribers get one notification per
        /// value that actually changes. In the constructor the nine doubles start at 0 and all
        /// notify, while RailMinLengthFromColumnFace is already true from its initializer and stays
        /// silent. Afterwards HasChanges is false.
        /// </summary>
        public void SetDefault ()
            {
            BetaCornerColumn = 1.5;
            BetaEdgeColumn = 1.4;
            BetaInternalColumn = 1.15;
            CrdCFactor = 0.18;
            VMinFactor = 0.035;
            K1Factor = 0.1;
            VRdMaxFactor = 0.5;
            FactorOfDistance = 1.5;
            KmaxVRdcFactor = 2;
            RailMinLengthFromColumnFace = true;
            }

        #region INationalAnnexParameters

        /// <summary>
        /// Both interface Clone members return the concrete copy, so callers holding either
        /// interface get a NationalAnnexParametersEC2.
        /// </summary>
        INationalAnnexParameters INationalAnnexParameters.Clone ()
            {
            return Clone ();
            }

        INationalAnnexParametersEC2 INationalAnnexParametersEC2.Clone ()
            {
            return Clone ();
            }

        #endregion INationalAnnexParameters

        public NationalAnnexParametersEC2 Clone ()
            {
            // The copy is built by serializing this instance and deserializing the text into a new
            // object, so only values the serializer round-trips reach it.
            return XmlSerializer<NationalAnnexParametersEC2>.Deserialize (XmlSerializer<NationalAnnexParametersEC2>.Serialize (this));
            }

        #region Fields

        /// <summary>
        /// The double fields hold 0 until the constructor's SetDefault runs.
        /// </summary>
        private double m_betaCornerColumn;
        private double m_betaEdgeColumn;
        private double m_betaInternalColumn;
        private double m_crdCFactor;
        private double m_vMinFactor;
        private double m_k1Factor;
        private double m_vRdMaxFactor;
        private double m_factorOfDistance;
        private double m_kMaxVRdcFactor;
        /// <summary>
        /// Because this starts at true, it already matches its default, and the first SetDefault
        /// call raises no rail-flag notification.
        /// </summary>
        private bool m_railMinLengthFromColumnFace = true;

        #endregion Fields
        }
    }
