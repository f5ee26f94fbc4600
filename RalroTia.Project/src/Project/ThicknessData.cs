/*
 * Holds slab thickness input: a flag choosing constant thickness, a constant value, two thickness
 * values, a split direction, a step surface and a distance to the ceiling. Scalar setters raise
 * PropertyChanged only when the value differs. Setters for the four linear measurements also move
 * OnNestedPropertyChanged from the replaced object to the new one, so changes inside a measurement
 * are raised again as "Constant.P", "Thickness1.P" and so on. Slab subscribes the same way, so
 * such a change reaches its listeners as "Thickness.Constant.P". Clone copies every value into
 * fresh measurement objects.
 */
using System;
using System.ComponentModel;
using RalroTia.Contracts;
using SellaVia.Measurement;
using FentaVan.Extensions;

namespace RalroTia.Project
{
    /// <summary>
    ///     Represents a class implementing <classref cref="IThicknessData" />.
    /// </summary>
    /// <seealso cref="IThicknessData" />
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ThicknessData : AbstractNotifyPropertyChanged, IThicknessData, ICloneable
    {
        /// <summary>
        /// Args are created once and shared by all instances and all notifications.
        /// </summary>
        private static readonly PropertyChangedEventArgs m_isConstantArgs = EventExtensions.CreatePropertyChangedArgs<ThicknessData>(o => o.IsConstant);
        private static readonly PropertyChangedEventArgs m_constantArgs = EventExtensions.CreatePropertyChangedArgs<ThicknessData>(o => o.Constant);
        private static readonly PropertyChangedEventArgs m_thickness1Args = EventExtensions.CreatePropertyChangedArgs<ThicknessData>(o => o.Thickness1);
        private static readonly PropertyChangedEventArgs m_thickness2Args = EventExtensions.CreatePropertyChangedArgs<ThicknessData>(o => o.Thickness2);
        private static readonly PropertyChangedEventArgs m_directionArgs = EventExtensions.CreatePropertyChangedArgs<ThicknessData>(o => o.Direction);
        private static readonly PropertyChangedEventArgs m_stepSurfaceArgs = EventExtensions.CreatePropertyChangedArgs<ThicknessData>(o => o.StepSurface);
        private static readonly PropertyChangedEventArgs m_distanceCeilingArgs = EventExtensions.CreatePropertyChangedArgs<ThicknessData>(o => o.DistanceCeiling);

        /// <summary>
        /// StepSurface is not assigned in the constructor, so it starts at the enum's default
        /// value.
        /// </summary>
        private bool m_isConstant;
        private MeasurementProperty<Linear> m_constant;
        private MeasurementProperty<Linear> m_thickness1;
        private MeasurementProperty<Linear> m_thickness2;
        private ESlabThicknessSplitDirection m_direction;
        private ESlabThicknessSplitStepSurface m_stepSurface;
        private MeasurementProperty<Linear> m_distanceCeiling;

        /// <summary>
        /// Creates a new instance of the <classref cref="ThicknessData"/> class.
        /// </summary>
        public ThicknessData()
        {
            // Measurements are assigned through the setters, so each one gets the nested handler
            // before its value is set. Defaults: constant 250 mm, Thickness1 250 mm, Thickness2
            // 300 mm, horizontal split and constant thickness on. DistanceCeiling keeps whatever a
            // new MeasurementProperty holds.
            Constant = new MeasurementProperty<Linear>();
            Thickness1 = new MeasurementProperty<Linear>();
            Thickness2 = new MeasurementProperty<Linear>();
            Direction = ESlabThicknessSplitDirection.Horizontal;
            DistanceCeiling = new MeasurementProperty<Linear>();
            // The change from false to true raises IsConstant during construction, before any
            // outside handler can be subscribed.
            IsConstant = true;

            Constant[Linear.mm] = 250;
            Thickness1[Linear.mm] = 250;
            Thickness2[Linear.mm] = 300;
        }

        #region Implementation of IThicknessData

        /// <inheritdoc />
        /// <remarks>
        ///     Refs: XSC_RALROTIA_UI_PARAMETERS ThicknessVariation
        /// </remarks>
        public bool IsConstant
        {
            get => m_isConstant;

            set
            {
                // Equals on the boxed bools compares values, so setting the current value raises
                // nothing.
                if (!Equals(m_isConstant, value))
                {
                    m_isConstant = value;
                    firePropertyChangedEvent(m_isConstantArgs);
                }
            }
        }

        /// <inheritdoc />
        /// <remarks>
        ///     Refs: XSC_RALROTIA Slab.ThicknessAvr
        /// </remarks>
        IMeasurementProperty<Linear> IThicknessData.Constant => Constant;

        /// <inheritdoc />
        /// <remarks>
        ///     Refs: XSC_RALROTIA Slab.Thickness1
        /// </remarks>
        IMeasurementProperty<Linear> IThicknessData.Thickness1 => Thickness1;

        /// <inheritdoc />
        /// <remarks>
        ///     Refs: XSC_RALROTIA Slab.Thickness2
        /// </remarks>
        IMeasurementProperty<Linear> IThicknessData.Thickness2 => Thickness2;

        /// <inheritdoc />
        /// <remarks>
        ///     Refs: XSC_RALROTIA Slab.ThicknessDir
        /// </remarks>
        public ESlabThicknessSplitDirection Direction
        {
            get => m_direction;

            set
            {
                // object.Equals compares the boxed enum values by value, so only a real change
                // raises Direction.
                if (!Equals(m_direction, value))
                {
                    m_direction = value;
                    firePropertyChangedEvent(m_directionArgs);
                }
            }
        }

        public ESlabThicknessSplitStepSurface StepSurface
        {
            get => m_stepSurface;

            set
            {
                // Same value comparison as Direction; an unchanged StepSurface raises no event.
                if (!Equals(m_stepSurface, value))
                {
                    m_stepSurface = value;
                    firePropertyChangedEvent(m_stepSurfaceArgs);
                }
            }
        }

        /// <inheritdoc />
        /// <remarks>
        ///     Refs: XSC_RALROTIA Slab.DisCeilingDir
        /// </remarks>
        IMeasurementProperty<Linear> IThicknessData.DistanceCeiling => m_distanceCeiling;

        #endregion

        /// <summary>
        /// Gets or sets the <see cref="MeasurementProperty{T}"/> that represents the constant thickness in case <see cref="IsConstant"/> is true.
        /// </summary>
        /// <seealso cref="MeasurementProperty{T}"/>
        public MeasurementProperty<Linear> Constant
        {
            get => m_constant;

            set
            {
                // Replacing Constant moves the handler from the old measurement to the new one, so
                // the replaced object no longer forwards. Null detaches the handler and subscribes
                // nothing.
                if (!ReferenceEquals(m_constant, value))
                {
                    if (m_constant != null) m_constant.RemoveHandler(OnNestedPropertyChanged);
                    m_constant = value;
                    if (m_constant != null) m_constant.AddHandler(OnNestedPropertyChanged);
                    firePropertyChangedEvent(m_constantArgs);
                }
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="MeasurementProperty{T}"/> that represents the first thickness in case <see cref="IsConstant"/> is false.
        /// </summary>
        /// <seealso cref="MeasurementProperty{T}"/>
        public MeasurementProperty<Linear> Thickness1
        {
            get => m_thickness1;

            set
            {
                // Thickness1 changes inside the measurement arrive as "Thickness1.P" once the new
                // object is subscribed.
                if (!ReferenceEquals(m_thickness1, value))
                {
                    if (m_thickness1 != null) m_thickness1.RemoveHandler(OnNestedPropertyChanged);
                    m_thickness1 = value;
                    if (m_thickness1 != null) m_thickness1.AddHandler(OnNestedPropertyChanged);
                    firePropertyChangedEvent(m_thickness1Args);
                }
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="MeasurementProperty{T}"/> that represents the second thickness in case <see cref="IsConstant"/> is false.
        /// </summary>
        /// <seealso cref="MeasurementProperty{T}"/>
        public MeasurementProperty<Linear> Thickness2
        {
            get => m_thickness2;

            set
            {
                // The same detach, attach and notify order applies to the second thickness.
                if (!ReferenceEquals(m_thickness2, value))
                {
                    if (m_thickness2 != null) m_thickness2.RemoveHandler(OnNestedPropertyChanged);
                    m_thickness2 = value;
                    if (m_thickness2 != null) m_thickness2.AddHandler(OnNestedPropertyChanged);
                    firePropertyChangedEvent(m_thickness2Args);
                }
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="MeasurementProperty{T}"/> that represents the distance of the step face to the ceiling in case <see cref="IsConstant"/> is false.
        /// </summary>
        /// <seealso cref="MeasurementProperty{T}"/>
        public MeasurementProperty<Linear> DistanceCeiling
        {
            get => m_distanceCeiling;

            set
            {
                // The distance measurement follows the same pattern, and
                // IThicknessData.DistanceCeiling returns this same field, so the forwarder finds
                // it by reference.
                if (!ReferenceEquals(m_distanceCeiling, value))
                {
                    if (m_distanceCeiling != null) m_distanceCeiling.RemoveHandler(OnNestedPropertyChanged);
                    m_distanceCeiling = value;
                    if (m_distanceCeiling != null) m_distanceCeiling.AddHandler(OnNestedPropertyChanged);
                    firePropertyChangedEvent(m_distanceCeilingArgs);
                }
            }
        }

        #region Implementation of ICloneable

        /// <summary>
        /// Returns the typed Clone, so both entry points produce the same copy.
        /// </summary>
        object ICloneable.Clone()
        {
            return Clone();
        }

        #endregion
        private void OnNestedPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Names are resolved against the IThicknessData properties. For example, a change P
            // inside Thickness2 is raised as "Thickness2.P". The match is by reference, so each
            // interface property must return the same object as its backing field.
            NestedPropertyChangedForwarder.ConcatPropertyChanged<IThicknessData>(this, firePropertyChangedEvent, sender, args);
        }

        /// <inheritdoc />
        public ThicknessData Clone()
        {
            // The copy's constructor creates its own measurement objects, and the nested
            // initializers only copy Value into them, so no measurement is shared with the source.
            // The constructor defaults are overwritten: a source with IsConstant false and a
            // Thickness2 of 400 mm yields a copy with false and 400 mm.
            return new ThicknessData
            {
                IsConstant = IsConstant,
                Constant =
                {
                    Value = Constant.Value
                },
                Thickness1 =
                {
                    Value = Thickness1.Value
                },
                Thickness2 =
                {
                    Value = Thickness2.Value
                },
                Direction = Direction,
                StepSurface = StepSurface,
                DistanceCeiling =
                {
                    Value = DistanceCeiling.Value
                }
            };
        }
    }
}
