/*
 * Edits a rectangular opening, adding width and height as unit-converted text to the centre
 * coordinates kept by the base class. Each dimension gets a two-way binding between the SI model
 * value and its string, and a one-way binding from Unit that re-formats the string when the unit
 * alone changes. The setters raise PropertyChanged only when the text differs by ordinal
 * comparison.
 */
using FentaVan.Extensions;
using SellaVia.Measurement;
using RalroTia.Contracts;
using System.ComponentModel;


namespace RalroTia.Windows.ViewModels.Input
{
    public class RectangularOpeningViewModel : AbstractOpeningViewModel<IRectangularOpening>
    {
        /// <summary>
        /// Cached once for the class so the setters raise events without building new args each
        /// time.
        /// </summary>
        protected static readonly PropertyChangedEventArgs m_widthArgs = EventExtensions.CreatePropertyChangedArgs<RectangularOpeningViewModel>(o => o.Width);
        protected static readonly PropertyChangedEventArgs m_heightArgs = EventExtensions.CreatePropertyChangedArgs<RectangularOpeningViewModel>(o => o.Height);

        private string m_width;
        private string m_height;
        public RectangularOpeningViewModel(IRectangularOpening model) 
            : base(model)
        {
            // The to-text converter reads Model.Width.Value again instead of p, so the text always
            // reflects the model in the current Unit; typed text goes through double.Parse and
            // ToValueSI back to the model.
            m_bindings.AddTwoWay(
               () => this.Model.Width.Value,
               () => Width,
               p => new ValueSIConverter().FromValueSI(Model.Width.Value, Unit).ToString(),
               p => new ValueSIConverter().ToValueSI(double.Parse(p), Unit));

            // Needed because a unit change alone leaves Model.Width unchanged and would not
            // refresh the text.
            m_bindings.AddOneWay(
                () => Unit,
                () => Width,
                p => new ValueSIConverter().FromValueSI(Model.Width.Value, Unit).ToString());

            // Same pattern as Width; Height is parsed and converted on its own, so one bad entry
            // does not touch the other dimension.
            m_bindings.AddTwoWay(
               () => this.Model.Height.Value,
               () => Height,
               p => new ValueSIConverter().FromValueSI(Model.Height.Value, Unit).ToString(),
               p => new ValueSIConverter().ToValueSI(double.Parse(p), Unit));

            // Re-formats Height when only the unit changes.
            m_bindings.AddOneWay(
                () => Unit,
                () => Height,
                p => new ValueSIConverter().FromValueSI(Model.Height.Value, Unit).ToString());
        }

        public string Width
        {
            get
            {
                return m_width;
            }
            set
            {
                // Ordinal string comparison: "2.50" replacing "2.5" still counts as a change and
                // raises the event.
                if (!string.Equals(m_width, value))
                {
                    m_width = value;
                    firePropertyChangedEvent(m_widthArgs);

                }
            }
        }

        public string Height
        {
            get
            {
                return m_height;
            }
            set
            {
                if (!string.Equals(m_height, value))
                {
                    m_height = value;
                    firePropertyChangedEvent(m_heightArgs);
                }
            }
        }
    }
}
