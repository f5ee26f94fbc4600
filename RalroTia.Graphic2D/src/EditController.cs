/*
 * Lets the user edit a position's input by clicking a dimension line in the 2D view. A click calls
 * SetDimensionLine, which uses GetInput to turn the line's identifier and tag into a property
 * selector. It then stores the object that owns that property, the property itself, the millimetre
 * unit, the formatted value and a caption. SetValue later parses the typed text and writes it back
 * through the stored property, so it changes nothing until SetDimensionLine has succeeded. The
 * position comes from the view controller's model change notice, and without it no line can be
 * edited.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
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
        /// <summary>
        /// Current position, refreshed on each "IModel" change notice; while it is null,
        /// SetDimensionLine finds nothing to edit.
        /// </summary>
        private IPosition _locPosition = null;
        private string _Caption = string.Empty;
        private string _Value = string.Empty;
        private string _UnitSymbol = string.Empty;
        private SellaVia.Common.IViewController _ViewController;
        private IServiceProvider m_serviceProvider;
        private MeasurementUnit _CurrentUnit;
        /// <summary>
        /// Object that owns the edited property, and that property, as split from the selector in
        /// SetDimensionLine; SetValue writes through them and clears the property after a
        /// successful write.
        /// </summary>
        private object _CurrentUnitObject;
        private PropertyInfo _CurrentMeasurementUnitPropertyInfo;
        private IValueProviderService _valueProvider;

        #region IEditController Members

        public IServiceProvider ServiceProvider
        {
            get { return m_serviceProvider; }
            set
            {
                // Detaches from the old provider's view controller before switching, so this view
                // does not stay registered with it.
                if (m_serviceProvider != null)
                    m_serviceProvider.GetService<SellaVia.Common.IViewController>()?.Detach(this);

                m_serviceProvider = value;
                // Reads the view controller from the new provider, or clears it when the provider is null.
                _ViewController = m_serviceProvider?.GetService<SellaVia.Common.IViewController>();

                // Registers with the new provider's view controller so ModelPropertyChanged starts
                // receiving model changes.
                if (m_serviceProvider != null)
                    m_serviceProvider.GetService<SellaVia.Common.IViewController>()?.Attach(this);
            }
        }

        /// <summary>
        /// Set by SetValue: true with Message "Wrong number format" when the text does not parse,
        /// false with an empty message otherwise.
        /// </summary>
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
        /// Builds captions such as "h1 =" from an operand named h with index 1; a null operand
        /// leaves the caption as SetDimensionLine cleared it.
        /// </summary>
        private void setCaption(VarnameOperand operand)
        {
            if (operand != null)
                _Caption = $"{operand.Name}{operand.Index} =";
        }



        /// <summary>
        /// Picks the input that the clicked editable dimension line measures: its object, property,
        /// unit (mm, the unit of the drawing), value and caption. Openings are found by the Tag of
        /// their lines, the opening's number within its shape. A line that measures no input leaves
        /// nothing to edit.
        /// </summary>
        public void SetDimensionLine(EIdentifier id, object tag)
        {
            // Clears the old selection first, so a line that maps to no input leaves SetValue with
            // no property to write.
            _Caption = string.Empty;
            _Value = string.Empty;
            _CurrentMeasurementUnitPropertyInfo = null;

            // Without a position there is nothing to look up.
            var selector = _locPosition == null ? null : GetInput(id, tag);
            if (selector == null)
                return;

            // Each selector's body is a member access such as p.Slab.TopConcreteCover. Its inner
            // part p.Slab is compiled on its own and run on the position to get the owner object,
            // and the member becomes the property SetValue writes.
            var member = (MemberExpression)selector.Body;
            _CurrentUnitObject = Expression.Lambda(member.Expression, selector.Parameters).Compile().DynamicInvoke(_locPosition);
            _CurrentMeasurementUnitPropertyInfo = (PropertyInfo)member.Member;
            // Values are shown and typed in millimetres whatever the model stores; SetValue
            // converts back from this unit.
            _CurrentUnit = Linear.mm;
            _UnitSymbol = Linear.mm.Symbol;
            // The full selector is run to read the current measurement, which is formatted in mm
            // for the edit box.
            _Value = ((IMeasurementProperty<Linear>)selector.Compile()(_locPosition)).ToString(Linear.mm, false);

            // The caption is the operand provider's name for the same selector; a missing provider
            // or a result that is not a VarnameOperand leaves the caption empty.
            _valueProvider = m_serviceProvider.GetService<IValueProviderService>();
            setCaption(_valueProvider?.OperandProvider?.GetOperand(selector, _locPosition) as VarnameOperand);
        }

        /// <summary>
        /// The input behind a dimension line, in the form the operand provider knows it. The sides
        /// follow the geometry: a wall end along an edge on the left or right lies along x.
        /// </summary>
        private Expression<Func<IPosition, object>> GetInput(EIdentifier id, object tag)
        {
            var column = _locPosition.Column;
            // A column counts as a wall along x only at an edge whose position includes the Left
            // or Right flag; internal columns never do.
            bool wallAlongX = column.Location != EColumnLocation.Internal && (column.Edge.EdgePosition & (EColumnEdge.Left | EColumnEdge.Right)) > 0;
            var thickness = _locPosition.Slab.Thickness;

            switch (id)
            {
                case EIdentifier.ColumnWidth:
                case EIdentifier.ColumnHeight:
                    bool width = id == EIdentifier.ColumnWidth;
                    // Which property a width or height line means depends on the column's
                    // dimension type; any other type yields no input.
                    if (column.Dimensions is IRectangularColumnDimensions)
                        return width ? (Expression<Func<IPosition, object>>)(p => ((IRectangularColumnDimensions)p.Column.Dimensions).Width) : p => ((IRectangularColumnDimensions)p.Column.Dimensions).Height;
                    if (column.Dimensions is IOvalColumnDimensions)
                        return width ? (Expression<Func<IPosition, object>>)(p => ((IOvalColumnDimensions)p.Column.Dimensions).Diameter) : p => ((IOvalColumnDimensions)p.Column.Dimensions).Length;
                    // A wall swaps its inputs with its direction: width of a wall along x, or
                    // height of a wall not along x, is its effective length, and the other two
                    // cases are its thickness. For example, width on a wall not along x compares
                    // true with false, so the thickness is returned.
                    if (column.Dimensions is IWallColumnDimensions)
                        return width == wallAlongX ? GetInput(EIdentifier.LengthOfInfluence, tag) : GetInput(EIdentifier.Wallthickness, tag);
                    return null;
                case EIdentifier.ColumnDiameter: return p => ((ICircularColumnDimensions)p.Column.Dimensions).Diameter;
                case EIdentifier.LengthOfInfluence: return p => ((IWallColumnDimensions)p.Column.Dimensions).EffectiveLength;
                case EIdentifier.Wallthickness: return p => ((IWallColumnDimensions)p.Column.Dimensions).Thickness;
                case EIdentifier.EdgeDistanceHorizontal: return p => p.Column.Edge.Horizontal;
                case EIdentifier.EdgeDistanceVertical: return p => p.Column.Edge.Vertical;
                case EIdentifier.SlabTopConcreteCover: return p => p.Slab.TopConcreteCover;
                case EIdentifier.SlabBottomConcreteCover: return p => p.Slab.BottomConcreteCover;
                case EIdentifier.SlabHeight:
                    // The section is drawn with the thinner of two thicknesses.
                    if (thickness.IsConstant)
                        return p => p.Slab.Thickness.Constant;
                    // Thicknesses are compared in mm; on a tie Thickness1 is used.
                    return thickness.Thickness1[Linear.mm] <= thickness.Thickness2[Linear.mm] ? (Expression<Func<IPosition, object>>)(p => p.Slab.Thickness.Thickness1) : p => p.Slab.Thickness.Thickness2;
                case EIdentifier.EffectiveHeight:
                    // Layered reinforcement input has its own effective height; any other input is
                    // read as ratio-and-height input.
                    if (_locPosition.Reinforcement.Input is IReinforcementInputLayers)
                        return p => ((IReinforcementInputLayers)p.Reinforcement.Input).EffectiveHeight;
                    return p => ((IReinforcementInputRatioHeight)p.Reinforcement.Input).EffectiveHeight;
            }

            // Ids not handled above are treated as opening ids. The three circular ones search
            // circular openings and all others search rectangular ones; an id that neither switch
            // handles ends in null.
            var shape = id == EIdentifier.CircularOpeningDistanceHorizontal || id == EIdentifier.CircularOpeningDistanceVertical || id == EIdentifier.OpeningDiameter ? EOpeningShape.Circular : EOpeningShape.Rectangular;
            // Takes the first opening of that shape whose Index equals the line's tag by
            // object.Equals, so boxed numbers compare by value; a missing geometry service, plan
            // or slab gives null.
            var opening = m_serviceProvider.GetService<IGeometryService>()?.Plan?.Slab?.Openings
                .FirstOrDefault(n => n.Opening != null && n.Shape == shape && Equals(n.Index, tag))?.Opening;
            if (opening == null)
                return null;

            switch (id)
            {
                case EIdentifier.RectangularOpeningDistanceHorizontal:
                // Opening selectors read the found opening directly and ignore the position
                // parameter, so SetDimensionLine's owner object here is the opening's centre or
                // the opening itself.
                case EIdentifier.CircularOpeningDistanceHorizontal: return p => opening.Center.X;
                case EIdentifier.RectangularOpeningDistanceVertical:
                case EIdentifier.CircularOpeningDistanceVertical: return p => opening.Center.Y;
                case EIdentifier.OpeningWidth: return p => ((IRectangularOpening)opening).Width;
                case EIdentifier.OpeningHeight: return p => ((IRectangularOpening)opening).Height;
                case EIdentifier.OpeningDiameter: return p => ((ICircularOpening)opening).Diameter;
            }
            return null;
        }

        #endregion
        #region IView メンバ
        public void ModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the "IModel" notice is handled; a model that is not an IPosition sets the
            // position to null.
            switch (e.PropertyName)
            {
                case "IModel":
                    _locPosition = _ViewController.Model as IPosition;
                    break;
            }
        }

        public bool SetValue(string value)
        {
            double locresult = 0;
            // double.TryParse uses the current culture.
            if (double.TryParse(value, out locresult))
            {
                if (_CurrentMeasurementUnitPropertyInfo != null)
                {
                    // Measurement properties get the number converted from the display unit to
                    // metres, so typing 250 while the unit is mm stores 0.25.
                    if (typeof(IMeasurementProperty<Linear>).IsAssignableFrom(_CurrentMeasurementUnitPropertyInfo.PropertyType))
                    {
                        var measurementProperty = _CurrentMeasurementUnitPropertyInfo.GetValue(_CurrentUnitObject, null 
                        ) as IMeasurementProperty<Linear>;
                        measurementProperty.Value = Linear.Convert(locresult, _CurrentUnit as MeasurementUnit<Linear>, Linear.m);
                    }
                    else
                    {
                        // Other properties are set as indexed properties, with the unit as the
                        // single index argument and the raw number as the value.
                        var ooo = new List<object>();
                        ooo.Add(_CurrentUnit);
                        _CurrentMeasurementUnitPropertyInfo.SetValue(_CurrentUnitObject, locresult, ooo.ToArray<object>());
                    }
                }

                // Success also drops the stored property, so a second SetValue without a new click
                // changes nothing; text that parses while no property is selected still counts as
                // success.
                Message = string.Empty;
                HasError = false;
                _CurrentMeasurementUnitPropertyInfo = null;
                return true;
            }

            // On a parse failure the selection is kept, so a corrected value can still be written.
            Message = "Wrong number format";
            HasError = true;
            return false;
        }

        #endregion
    }
}
