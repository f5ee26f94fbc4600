/*
 * Models a rectangular opening sized by separate Width and Height linear measurements around the
 * Center inherited from AbstractOpening. Both measurements are hooked so that their internal
 * changes are forwarded through OnNestedPropertyChanged. Clone copies the center and both values
 * into a new instance.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

using SellaVia.Measurement;

using RalroTia.Contracts;

using SellaVia.Common;

using FentaVan.Extensions;

namespace RalroTia.Project
{
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class RectangularOpening : AbstractOpening, IRectangularOpening
    {
        #region Constructors

        public RectangularOpening()
        {
            // Each measurement is assigned through its property setter, so it is hooked for change
            // forwarding from the start.
            Shape = EOpeningShape.Rectangular;
            Width = new MeasurementProperty<Linear>();
            Height = new MeasurementProperty<Linear>();
        }

        #endregion

        #region Opening members

        #region Dimensions

        private static readonly System.ComponentModel.PropertyChangedEventArgs m_widthArgs =
          EventExtensions.CreatePropertyChangedArgs<RectangularColumnDimensions>(o => o.Width);
        private static readonly System.ComponentModel.PropertyChangedEventArgs m_heightArgs =
          EventExtensions.CreatePropertyChangedArgs<RectangularColumnDimensions>(o => o.Height);

        IMeasurementProperty<Linear> IRectangularOpening.Width { get { return Width; } }

        private MeasurementProperty<Linear> m_width;

        public MeasurementProperty<Linear> Width
        {
            get { return m_width; }
            set
            {
                // Assigning the same instance does nothing; otherwise the old measurement is
                // detached before the swap so a discarded object cannot keep raising events on
                // this opening.
                if (m_width != value)
                {
                    if (m_width != null) { m_width.RemoveHandler(OnNestedPropertyChanged); }
                    m_width = value;
                    if (m_width != null) { m_width.AddHandler(OnNestedPropertyChanged); }
                    firePropertyChangedEvent(m_widthArgs);
                }
            }
        }
        IMeasurementProperty<Linear> IRectangularOpening.Height { get { return Height; } }

        private MeasurementProperty<Linear> m_height;

        public MeasurementProperty<Linear> Height
        {
            get { return m_height; }
            set
            {
                if (m_height != value)
                {
                    if (m_height != null) { m_height.RemoveHandler(OnNestedPropertyChanged); }
                    m_height = value;
                    if (m_height != null) { m_height.AddHandler(OnNestedPropertyChanged); }
                    firePropertyChangedEvent(m_heightArgs);
                }
            }
        }

        #endregion

        public override object Clone()
        {
            // Height and Width use nested initializers that set Value on the measurements the
            // constructor created, so the copy keeps its own hooked objects rather than sharing
            // the source's.
            var unit = new RectangularOpening()
            {
                Center = Center.Clone(),
                Height = { Value = Height.Value },
                Width = { Value = Width.Value },
            };
            return unit;
        }

        /// <summary>
        /// Width and Height share this handler; it passes the measurement that raised the change,
        /// along with this opening's firePropertyChangedEvent, to the forwarder.
        /// </summary>
        private void OnNestedPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            NestedPropertyChangedForwarder.ConcatPropertyChanged<IRectangularOpening>(this, firePropertyChangedEvent, sender, args);
        }

        #endregion
    }
}
