using System;
using System.ComponentModel;
using System.Linq.Expressions;
using FentaVan.Documents;
using FentaVan.Extensions;
using FentaVan.IO;
using FentaVan.WPF.Bindings;
using SellaVia.Data;
using SellaVia.Measurement;
using Data = RalroTia.Contracts;

namespace RalroTia.Windows.ViewModels.Input
{
    /// <summary>
    /// Represents a viewmodel to edit wall column dimensions.
    /// </summary>
    public class ColumnDimensionsWallViewModel : AbstractColumnDimensionViewModel<Data.IWallColumnDimensions>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ColumnDimensionsWallViewModel"/> class.
        /// </summary>
        public ColumnDimensionsWallViewModel() : base()
        {
            m_valueConverter = new ValueSIConverter();

            Thickness = ViewModelFactory.CreateInput(
                () => ViewModelFactory.CreateHeader("Wall thickness", Linear.mm, "t"),
                () => ViewModelFactory.CreateTwoWayText<double>(null, null));
            EffectiveLength = ViewModelFactory.CreateInput(
                () => ViewModelFactory.CreateHeader("Effective length", Linear.mm, "l"),
                () => ViewModelFactory.CreateTwoWayText<double>(null, null));

            m_bindings.AddTwoWay(() => Dimensions.Thickness.Value, () => Thickness.Content.Value,
                modelData => m_valueConverter.FromValueSI<Linear>(modelData, Linear.mm),
                viewModelData => m_valueConverter.ToValueSI<Linear>(viewModelData, Linear.mm));
            // The model's auto flag is mirrored unchanged into this view model, so the UI and the
            // model always agree on which mode is active.
            m_bindings.AddTwoWay(() => Dimensions.IsAutoEffectiveLength, () => IsAutoEffectiveLength,
                modelData => modelData, viewModelData => viewModelData, false);
            // The manual flag is the inverse of the auto flag, which gives the UI two mutually
            // exclusive options, such as radio buttons. Setting either one flips the other through
            // this binding.
            m_bindings.AddTwoWay(() => IsAutoEffectiveLength, () => IsManualEffectiveLength,
                modelData => !modelData, viewModelData => !viewModelData, false);
            // The effective length is stored in SI units and shown in millimetres, both when it is
            // calculated and when it is typed by hand.
            m_bindings.AddTwoWay(() => Dimensions.EffectiveLength.Value, () => EffectiveLength.Content.Value,
                modelData => m_valueConverter.FromValueSI<Linear>(modelData, Linear.mm),
                viewModelData => m_valueConverter.ToValueSI<Linear>(viewModelData, Linear.mm));
            // The effective length field can be edited only in manual mode; while the length is
            // calculated automatically the box is disabled.
            m_bindings.AddOneWay(() => IsAutoEffectiveLength, () => EffectiveLength.Content.IsEnabled, modelData => !modelData, false);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ColumnDimensionsWallViewModel"/> class.
        /// </summary>
        /// <param name="dimensions">The wall column dimensions.</param>
        [Obsolete]
        public ColumnDimensionsWallViewModel(Data.IWallColumnDimensions dimensions) : this()
        {
            // Null is rejected before any binding can read the model.
            Dimensions = dimensions.ThrowIfNull(nameof(dimensions));
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the thickness input of this <see cref="ColumnDimensionsWallViewModel"/>.
        /// </summary>
        public InputViewModel<HeaderViewModel, TwoWayTextViewModel<double>> Thickness { get; }

        /// <summary>
        /// Gets or sets a value that determines whether the Effective Length will be calculated or inputted.
        /// </summary>
        public bool IsAutoEffectiveLength
        {
            get { return m_isAutoEffectiveLength; }
            set
            {
                // The event is raised only on a real change. This stops the auto/manual pair of
                // bindings from echoing back and forth without end.
                if (!Equals(m_isAutoEffectiveLength, value))
                {
                    m_isAutoEffectiveLength = value;
                    this.firePropertyChangedEvent(m_isAutoEffectiveLengthArgs);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that determines whether the Effective Length will be calculated or inputted.
        /// </summary>
        public bool IsManualEffectiveLength
        {
            get { return m_isManualEffectiveLength; }
            set
            {
                // The same change guard as the auto flag, needed because the two flags drive each
                // other through the inverse binding.
                if (!Equals(m_isManualEffectiveLength, value))
                {
                    m_isManualEffectiveLength = value;
                    this.firePropertyChangedEvent(m_isManualEffectiveLengthArgs);
                }
            }
        }

        /// <summary>
        /// Gets the effective length input of this <see cref="ColumnDimensionsWallViewModel"/>.
        /// </summary>
        public InputViewModel<HeaderViewModel, TwoWayTextViewModel<double>> EffectiveLength { get; }

        #endregion

        #region Fields

        private readonly ValueSIConverter m_valueConverter;
        private bool m_isAutoEffectiveLength;
        private bool m_isManualEffectiveLength;

        /// <summary>
        /// The event args are built once and shared by every instance, because the property name
        /// never changes.
        /// </summary>
        private static readonly PropertyChangedEventArgs m_isAutoEffectiveLengthArgs =
            EventExtensions.CreatePropertyChangedArgs<ColumnDimensionsWallViewModel>(o => o.IsAutoEffectiveLength);

        private static readonly PropertyChangedEventArgs m_isManualEffectiveLengthArgs =
            EventExtensions.CreatePropertyChangedArgs<ColumnDimensionsWallViewModel>(o => o.IsManualEffectiveLength);

        #endregion
    }
}
