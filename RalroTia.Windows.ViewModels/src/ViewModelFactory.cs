/*
 * Builds the view models that input and docking views are made of: headers, text fields, combo
 * boxes, shape-specific dimension and reinforcement editors, edge position editors and docking
 * panes. The shape-specific builders take the model plus the view model currently shown and hand
 * back that same instance when it already wraps the model, so callers can assign the result
 * unconditionally. The result pane builder wires itself to calculation service events, and the SI
 * binding helper routes values through unit conversion in both directions.
 */
namespace RalroTia.Windows.ViewModels
{
    using RalroTia.Contracts;
    using System;
    using System.ComponentModel;
    using System.Linq;
    using SellaVia.Measurement;
    using FentaVan.Formula;
    using RalroTia.Windows.ViewModels.Input;
    using RalroTia.Windows.Controls.ProjectExplorer;
    using FentaVan.Bindings;
    using System.Collections.Generic;
    using FentaVan.WPF.Controls;
    using RalroTia.Windows.Controls;
    using FentaVan.Extensions;
    using FentaVan.Windows.ViewModels;
    using RalroTia.Windows.ViewModels.DockPanels;
    using RalroTia.Windows.ViewModels.Host;
    using RalroTia.Windows.ViewModels.Result;
    using System.Windows;
    using RalroTia.Services;
    using System.Windows.Media.Effects;

    static class ViewModelFactory
    {
        public static InputViewModel<HeaderType, ContentType> CreateInput<HeaderType, ContentType>(
            Func<HeaderType> headerCreator, Func<ContentType> contentCreator)
        {
            // Both creators are checked before either runs, so a null argument throws before
            // anything is built; the header creator then runs before the content creator, in
            // initializer order.
            GuardExtensions.ThrowIfNull(() => headerCreator);
            GuardExtensions.ThrowIfNull(() => contentCreator);
            return new InputViewModel<HeaderType, ContentType>
            {
                Header = headerCreator.Invoke(),
                Content = contentCreator.Invoke()
            };
        }

        /// <summary>
        /// The symbol is free text and the operand is a variable-name operand built from name and
        /// index; omitted name and index become empty strings rather than null.
        /// </summary>
        public static HeaderViewModel CreateHeader(string description, string symbol = "", string varName = "", string varIndex = "")
        {
            return new HeaderViewModel
            {
                Description = description,
                Operand = new VarnameOperand { Name = varName, Index = varIndex },
                Symbol = symbol
            };
        }

        /// <summary>
        /// Same as above, but the header shows a measurement unit instead of a symbol.
        /// </summary>
        public static HeaderViewModel CreateHeader(string description, MeasurementUnit unit, string varName = "", string varIndex = "")
        {
            return new HeaderViewModel
            {
                Description = description,
                Operand = new VarnameOperand { Name = varName, Index = varIndex },
                Unit = unit
            };
        }

        /// <summary>
        /// Uses the given operand as is instead of building a variable-name operand.
        /// </summary>
        public static HeaderViewModel CreateHeader(string description, MeasurementUnit unit, IOperand operand)
        {
            return new HeaderViewModel
            {
                Description = description,
                Operand = operand,
                Unit = unit
            };
        }

        public static TwoWayTextViewModel<ValueType> CreateTwoWayText<ValueType>(
            Func<string, ValueType> forwardConverter = null,
            Func<ValueType, string> reverseConverter = null)
        {
            if (forwardConverter == null)
            {
                // Without a forward converter, text is turned into the value through type
                // converters, which throws when neither side's converter supports the pair.
                forwardConverter = OutSource.DefaultConverter<string, ValueType>;
            }
            if (reverseConverter == null)
            {
                // The default reverse direction is the value's own ToString, so formatting follows
                // that type and the current culture.
                reverseConverter = v => v.ToString();
            }
            return new TwoWayTextViewModel<ValueType>(forwardConverter, reverseConverter);
        }

        public static ComboBoxViewModel<T> CreateComboBox<T>(
            Func<T, string> itemTextProvider,
            IEnumerable<T> items = null, T selectedItem = default)
        {
            // For an enum type with no item list the box lists every value of the enum; for other
            // types a missing list stays null.
            if (typeof(T).IsEnum && items == null)
            {
                items = Enum.GetValues(typeof(T)).Cast<T>();
            }
            // selectedItem defaults to default(T), for an enum the value with underlying zero,
            // whether or not it appears among the items.
            return new ComboBoxViewModel<T>(itemTextProvider)
            {
                Items = items,
                SelectedItem = selectedItem
            };
        }

        public static AbstractControlViewModel CreateColumnDimensionsViewModel(
            IColumnDimensions model,
            AbstractControlViewModel currentInstance)
        {
            GuardExtensions.ThrowIfNull(() => model);

            // Shape interfaces are tested in a fixed order and the first match wins, so a model
            // implementing several gets the rectangular, then oval, then circular, then wall
            // editor.
            if (typeof(IRectangularColumnDimensions).IsAssignableFrom(model.GetType()))
            {
                // Returning the shown editor when it already wraps this very model keeps the
                // instance the view is bound to; a different model or editor type gets a fresh
                // editor.
                if ((currentInstance is ColumnDimensionsRectangularViewModel) &&
                    (((ColumnDimensionsRectangularViewModel)currentInstance).Dimensions == model))
                {
                    return currentInstance;
                }

                return new ColumnDimensionsRectangularViewModel((IRectangularColumnDimensions)model);
            }
            else if (typeof(IOvalColumnDimensions).IsAssignableFrom(model.GetType()))
            {
                if ((currentInstance is ColumnDimensionsOvalViewModel) &&
                    (((ColumnDimensionsOvalViewModel)currentInstance).Dimensions == model))
                {
                    return currentInstance;
                }

                return new ColumnDimensionsOvalViewModel((IOvalColumnDimensions)model);
            }
            else if (typeof(ICircularColumnDimensions).IsAssignableFrom(model.GetType()))
            {
                if ((currentInstance is ColumnDimensionsCircularViewModel) &&
                    (((ColumnDimensionsCircularViewModel)currentInstance).Dimensions == model))
                {
                    return currentInstance;
                }

                return new ColumnDimensionsCircularViewModel((ICircularColumnDimensions)model);
            }
            else if (typeof(IWallColumnDimensions).IsAssignableFrom(model.GetType()))
            {
                if ((currentInstance is ColumnDimensionsWallViewModel) &&
                    (((ColumnDimensionsWallViewModel)currentInstance).Dimensions == model))
                {
                    return currentInstance;
                }

                return new ColumnDimensionsWallViewModel((IWallColumnDimensions)model);
            }
            // A model matching none of the four shapes yields null, so callers must handle having
            // no editor.
            return null;
        }

        public static AbstractControlViewModel CreateReinforcementInputViewModel(
            IReinforcementInput model,
            System.Linq.Expressions.Expression<Func<EDesignCode>> designCodeResolver,
            AbstractControlViewModel currentInstance)
        {
            GuardExtensions.ThrowIfNull(() => model);

            // Same reuse rule as for column dimensions; only the layers editor receives the design
            // code resolver expression.
            if (typeof(IReinforcementInputLayers).IsAssignableFrom(model.GetType()))
            {
                if ((currentInstance is ReinforcementInputLayersViewModel) &&
                    (((ReinforcementInputLayersViewModel)currentInstance).Input == model))
                {
                    return currentInstance;
                }

                return new ReinforcementInputLayersViewModel((IReinforcementInputLayers)model, designCodeResolver);
            }
            else if (typeof(IReinforcementInputRatioHeight).IsAssignableFrom(model.GetType()))
            {
                if ((currentInstance is ReinforcementInputRatioHeightViewModel) &&
                    (((ReinforcementInputRatioHeightViewModel)currentInstance).Input == model))
                {
                    return currentInstance;
                }

                return new ReinforcementInputRatioHeightViewModel((IReinforcementInputRatioHeight)model);
            }
            // Any other input kind yields null.
            return null;
        }

        public static DockingPaneViewModel CreateDockingPaneViewModel(object header, object content, string serializationTag)
        {
            // The container tag is derived from the serialization tag, so an unknown tag leaves it
            // null.
            return new DockingPaneViewModel
            {
                Header = header,
                Content = content,
                SerializationTag = serializationTag,
                Tag = GetDockContainerTag(serializationTag)
            };
        }

        public static DockingPaneViewModel CreateMockDockingPaneViewModel(string serializationTag)
        {
            // The mock content shows the serialization tag as its description, and the same tag is
            // also the header.
            return new DockingPaneViewModel
            {
                Header = serializationTag,
                Content = new MockDockPanelViewModel
                {
                    Description = serializationTag
                },
                SerializationTag = serializationTag,
                Tag = GetDockContainerTag(serializationTag)
            };
        }

        public static object GetDockContainerTag(string serializationTag)
        {
            // Matching is exact and case-sensitive; both view tags share one container, and any
            // other tag gives null.
            switch (serializationTag)
            {
                case "InfoResults":
                    return DockContainerTags.Result;
                case "InfoValidation":
                    return DockContainerTags.Info;
                case "Input":
                    return DockContainerTags.Input;
                case "ProjektExplorer":
                    return DockContainerTags.ProjectExplorer;
                case "View2D":
                case "View3D":
                    return DockContainerTags.View;
                default:
                    return null;
            }
        }

        public static IDockingPaneViewModel CreateInfoResultDockingPane(IServiceProvider serviceProvider)
        {
            serviceProvider.ThrowIfNull(nameof(serviceProvider));

            // The pane starts with no content and only gets some once a calculation finishes.
            var dockPanelViewModel = CreateDockingPaneViewModel("Result", null, "InfoResults");
            dockPanelViewModel.Tag = DockContainerTags.Result;

            var calculationService = serviceProvider.GetService<ICalculationService>();
            // Without a calculation service no handlers are attached and the pane stays empty.
            if (calculationService != null)
            {
                // Each calculation replaces the content with a new report document built from the
                // service's current results; the handlers capture the pane, so the service's
                // events keep it reachable.
                calculationService.Calculated += (s, e) =>
                {
                    dockPanelViewModel.Content = new ResultDocumentContentViewModel
                    {
                        Document = DocumentFactory.CreateDocument(calculationService.Results, serviceProvider),
                        PreviewText = "Detailed report"
                    };
                };

                calculationService.Cleared += (s, e) =>
                {
                    // Clearing the calculation drops the report so no results from the earlier run
                    // stay visible.
                    dockPanelViewModel.Content = null;
                };
            }
            return dockPanelViewModel;
        }

        public static IColumnEdgePositionViewModel CreateColumnEdgePositionViewModel(IColumn model, IColumnEdgePositionViewModel currentInstance)
        {
            GuardExtensions.ThrowIfNull(() => model);

            // The previous editor is disposed on every call, even when the location has not
            // changed, so callers must replace their reference with the returned one.
            if (currentInstance != null)
            {
                currentInstance.Dispose();
            }

            // Wall corner and wall end get their own editors, None gets no editor, and every other
            // location shares the general editor.
            switch (model.Location)
            {
                case EColumnLocation.WallCorner:
                    return new ColumnEdgePositionWallCornerViewModel(model);
                case EColumnLocation.WallEnd:
                    return new ColumnEdgePositionWallEndViewModel(model);
                case EColumnLocation.None:
                    return null;
                default:
                    return new ColumnEdgePositionViewModel(model);
            }
        }

        /// <summary>
        /// Binds a number field both ways to a value the model holds in SI units; the field shows
        /// it in the given unit, as the column dimension view models do.
        /// </summary>
        public static IAdvancedBindingNode BindValueSI<MeasurementType>(
            FentaVan.Bindings.Storage.BindingCollection bindings,
            System.Linq.Expressions.Expression<Func<double>> modelValue,
            System.Linq.Expressions.Expression<Func<double>> fieldValue,
            MeasurementUnit<MeasurementType> unit)
            where MeasurementType : MeasurementBase<MeasurementType, MeasurementUnit<MeasurementType>>, new()
        {
            // One converter serves both directions with its default of five digits: values shown
            // in the field are rounded, so 123.4567891 becomes 123.45679, while field input is
            // stored in SI unrounded.
            var converter = new ValueSIConverter();
            return bindings.AddTwoWay(modelValue, fieldValue,
                modelData => converter.FromValueSI(modelData, unit),
                viewModelData => converter.ToValueSI(viewModelData, unit));
        }
    }
}
