/*
 * Column header view model with a description, a formula operand and a measurement unit. A one-way
 * binding registered in the constructor derives Symbol from the unit's symbol wrapped in square
 * brackets, so "kg" becomes "[kg]". Each property raises its change notification only when the new
 * value differs.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using FentaVan.Extensions;
using FentaVan.Formula;
using FentaVan.Windows.ViewModels;
using SellaVia.Measurement;

namespace RalroTia.Windows.ViewModels
{
    public class HeaderViewModel : AbstractBindableViewModel
    {
        public HeaderViewModel()
        {
            m_bindings.AddOneWay(() => Unit.Symbol, () => Symbol, s => string.Format("[{0}]", s), null);
        }
        
        public string Description
        {
            get { return m_description; }
            set
            {
                // object.Equals on two strings compares their contents, so an equal description
                // raises nothing.
                if (!object.Equals(m_description, value))
                {
                    m_description = value;
                    firePropertyChangedEvent(m_descriptionArgs);
                }
            }
        }

        public IOperand Operand
        {
            get { return m_operand; }
            set
            {
                // IOperand is an interface, so != compares references, and a distinct but equal
                // operand still counts as a change.
                if (m_operand != value)
                {
                    m_operand = value;
                    firePropertyChangedEvent(m_operandArgs);
                }
            }
        }

        public MeasurementUnit Unit
        {
            get { return m_unit; }
            set
            {
                if (m_unit != value)
                {
                    m_unit = value;
                    firePropertyChangedEvent(m_unitArgs);
                }
            }
        }

        public string Symbol
        {
            get { return m_symbol; }
            set
            {
                // String != compares contents, so an equal symbol text raises nothing.
                if (m_symbol != value)
                {
                    m_symbol = value;
                    firePropertyChangedEvent(m_symbolArgs);
                }
            }
        }

        /// <summary>
        /// Each argument object is created once per type and reused for every notification.
        /// </summary>
        private static readonly PropertyChangedEventArgs m_descriptionArgs = EventExtensions.CreatePropertyChangedArgs<HeaderViewModel>(o => o.Description);
        private static readonly PropertyChangedEventArgs m_operandArgs = EventExtensions.CreatePropertyChangedArgs<HeaderViewModel>(o => o.Operand);
        private static readonly PropertyChangedEventArgs m_unitArgs = EventExtensions.CreatePropertyChangedArgs<HeaderViewModel>(o => o.Unit);
        private static readonly PropertyChangedEventArgs m_symbolArgs = EventExtensions.CreatePropertyChangedArgs<HeaderViewModel>(o => o.Symbol);
        
        private string m_description;
        private IOperand m_operand;
        private MeasurementUnit m_unit;
        private string m_symbol;
    }
}
