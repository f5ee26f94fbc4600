using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using FentaVan.Extensions;
using FentaVan.Formula;
using FentaVan.ViewGraphic;
using SellaVia.Common;
using SellaVia.Measurement;
using RalroTia.Contracts;
using RalroTia.Services;

namespace RalroTia.Graphic2D
{
    internal class EditController : IEditController, IView
    {
        private IPosition _locPosition = null;
        private string _Caption = string.Empty;
        private string _Value = string.Empty;
        private string _UnitSymbol = string.Empty;
        private SellaVia.Common.IViewController _ViewController;
        private IServiceProvider m_serviceProvider;
        private MeasurementUnit _CurrentUnit;
        private object _CurrentUnitObject;
        private PropertyInfo _CurrentMeasurementUnitPropertyInfo;
        private IValueProviderService _valueProvider;

        #region IEditController Members

        public IServiceProvider ServiceProvider
        {
            get { return m_serviceProvider; }
            // Detaches from the old provider's view controller before swapping, so model change
            // notifications are not delivered twice.
            set
            {
                if (m_serviceProvider != null)
                    m_serviceProvider.GetService<SellaVia.Common.IViewController>()?.Detach(this);

                m_serviceProvider = value;
                // Dereferences the new provider directly, so assigning null throws here.
                _ViewController = m_serviceProvider.GetService<SellaVia.Common.IViewController>();

                if (m_serviceProvider != null)
                    m_serviceProvider.GetService<SellaVia.Common.IViewController>()?.Attach(this);
            }
        }

        public bool HasError { get; private set; }

        public string Message { get; private set; }

        public string GetCaption()
        {
            return _Caption;
        }

        public string GetUnitSymbol()
        {
            return _UnitSymbol;
        }

        public string GetValue()
        {
            return _Value;
        }

        /// <summary>
        /// The caption reads like "L2 =", built from the operand name followed by its index.
        /// </summary>
        private void setCaption(VarnameOperand operand)
        {
            if (operand != null)
                _Caption = $"{operand.Name}{operand.Index} =";
        }



        #endregion
        #region IView メンバ
        public void ModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IModel":
                    _locPosition = _ViewController.Model as IPosition;
                    break;
            }
        }

        /// <summary>
        /// Parsing uses the current culture, so the decimal separator follows the user's locale.
        /// </summary>
        public bool SetValue(string value)
        {
            double locresult = 0;
            if (double.TryParse(value, out locresult))
            {
                if (_CurrentMeasurementUnitPropertyInfo != null)
                {
                    // Linear measurement properties are stored in metres: a value of 250 entered
                    // in mm is stored as 0.25.
                    if (typeof(IMeasurementProperty<Linear>).IsAssignableFrom(_CurrentMeasurementUnitPropertyInfo.PropertyType))
                    {
                        var measurementProperty = _CurrentMeasurementUnitPropertyInfo.GetValue(_CurrentUnitObject, null 
                        ) as IMeasurementProperty<Linear>;
                        measurementProperty.Value = Linear.Convert(locresult, _CurrentUnit as MeasurementUnit<Linear>, Linear.m);
                    }
                    else
                    {
                        // Other properties receive the current unit as the indexer argument, so
                        // the setter converts the value itself.
                        var ooo = new List<object>();
                        ooo.Add(_CurrentUnit);
                        _CurrentMeasurementUnitPropertyInfo.SetValue(_CurrentUnitObject, locresult, ooo.ToArray<object>());
                    }
                }

                Message = string.Empty;
                HasError = false;
                // Clearing the target means a second SetValue only validates the number and writes
                // nothing.
                _CurrentMeasurementUnitPropertyInfo = null;
                return true;
            }

            Message = "Wrong number format";
            HasError = true;
            return false;
        }

        #endregion
    }
}
