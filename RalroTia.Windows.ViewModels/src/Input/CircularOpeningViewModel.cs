/*
 * Edits a circular opening, adding its diameter as unit-converted text to the centre coordinates
 * handled by the base class, with the same pair of two-way and unit-driven one-way bindings.
 */
using FentaVan.Extensions;
using SellaVia.Measurement;
using RalroTia.Contracts;
using System.ComponentModel;

namespace RalroTia.Windows.ViewModels.Input
{
    public class CircularOpeningViewModel : AbstractOpeningViewModel<ICircularOpening>
    {
       protected static readonly PropertyChangedEventArgs m_diameterArgs = EventExtensions.CreatePropertyChangedArgs<CircularOpeningViewModel>(o => o.Diameter);

        private string m_diameter;
        public CircularOpeningViewModel(ICircularOpening model) 
            : base(model)
        {
            // Runs after the base constructor, so Model is already set; typed text is parsed with
            // double.Parse and stored through ToValueSI with the current Unit.
            m_bindings.AddTwoWay(
                () => this.Model.Diameter.Value,
                () => Diameter,
                p => new ValueSIConverter().FromValueSI(Model.Diameter.Value, Unit).ToString(),
                p => new ValueSIConverter().ToValueSI(double.Parse(p), Unit));

            // Re-formats Diameter when only the unit changes, since the stored value and so the
            // two-way binding stay unchanged.
            m_bindings.AddOneWay(
                () => Unit,
                () => Diameter,
                p => new ValueSIConverter().FromValueSI(Model.Diameter.Value, Unit).ToString());
        }

        public string Diameter
        {
            get
            {
                return m_diameter;
            }
            set
            {
                if (!string.Equals(m_diameter, value))
                {
                    m_diameter = value;
                    firePropertyChangedEvent(m_diameterArgs);
                }
            }
        }
    }
}
