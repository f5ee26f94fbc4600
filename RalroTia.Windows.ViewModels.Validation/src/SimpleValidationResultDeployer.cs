/*
 * Maps FluentValidation property paths to validation view models in a position tree and writes
 * failures onto them. The constructor fills a dictionary from each path string to a list of
 * providers, each pairing a type check with an accessor run against the fixed root. Deploy clears
 * errors on every target that is reachable now, then adds each failure to the targets registered
 * under its property name. Each call therefore replaces the previous result. Because the accessors
 * run at deploy time, a target follows whatever Dimensions or Input object the root holds at that
 * moment.
 */
using System.Linq;
using FluentValidation.Results;
using FentaVan.Extensions;
using RalroTia.Windows.ViewModels.Input;
using System.Collections.Generic;
using System.ComponentModel;
using System;

namespace RalroTia.Windows.ViewModels.Validation {
    internal class SimpleValidationResultDeployer : IValidationResultDeployer {

        // COMPOSITION

        private readonly PositionViewModel m_treeRoot;

        // DATA

        private Dictionary<string, List<IValidationTargetProvider<PositionViewModel>>> m_validationPropertyMap;

        // CTOR/DTOR

        public SimpleValidationResultDeployer(PositionViewModel treeRoot) {
            m_treeRoot = treeRoot.ThrowIfNull(nameof(treeRoot));

            // Filled once here; a list is created only together with its first provider, so no key
            // ever has an empty list.
            m_validationPropertyMap = new Dictionary<string, List<IValidationTargetProvider<PositionViewModel>>>();
            AddPropertyNameEntries();
        }

        // METHODS/FUNCTIONS

        public void Deploy(ValidationResult result) {
            // reset all view model errors
            foreach (IValidationViewModel viewModel in m_validationPropertyMap.Values.Where(providerList => null != providerList).Where(providerList => providerList.Count > 0).SelectMany(providerList => providerList).Where(provider => provider.CanProvide(m_treeRoot)).Select(provider => provider.Provide(m_treeRoot))) {
                // Only targets whose provider currently answers true are cleared; GetArgs picks
                // the property name the event carries.
                viewModel.ClearError(GetArgs(viewModel));
            }

            // add new errors
            if (null != result) {
                // A null result skips this block, so Deploy with null only clears errors.
                foreach (ValidationFailure failure in result.Errors) {
                    // Failures whose PropertyName has no entry are ignored; the key must match
                    // exactly and with the same case, e.g. "Column.Dimensions.Width".
                    if (m_validationPropertyMap.ContainsKey(failure.PropertyName)) {
                        // A key can hold several providers; each one adds the failure only if its
                        // own type check passes on the current tree.
                        foreach (IValidationViewModel viewModel in m_validationPropertyMap[failure.PropertyName].Where(provider => provider.CanProvide(m_treeRoot)).Select(provider => provider.Provide(m_treeRoot))) {
                            viewModel.AddError(GetArgs(viewModel), failure);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Text view models get the name of their Text property in the event args; every other kind
        /// gets string.Empty.
        /// </summary>
        private DataErrorsChangedEventArgs GetArgs(IValidationViewModel viewModel) {
            if (viewModel is TextViewModel) {
                return new DataErrorsChangedEventArgs(nameof(TextViewModel.Text));
            } else {
                return new DataErrorsChangedEventArgs(string.Empty);
            }
        }

        private void AddPropertyNameEntries() {
            // Clearing first means a rerun rebuilds the map instead of appending a second provider
            // to each key.
            m_validationPropertyMap.Clear();

            // Keys join nameof segments and literals with dots, so this one is
            // "Column.Dimensions.Width". In Deploy the cast is reached only after the predicate
            // has matched the rectangular type.
            AddPropertyNameEntry(
                nameof(PositionViewModel.Column) + '.' + nameof(ColumnViewModel.Dimensions) + '.' + "Width",
                p => p.Column.Dimensions is ColumnDimensionsRectangularViewModel,
                p => ((ColumnDimensionsRectangularViewModel) p.Column.Dimensions).ContentWidth
            );

            AddPropertyNameEntry(
                nameof(PositionViewModel.Column) + '.' + nameof(ColumnViewModel.Dimensions) + '.' + "Height",
                p => p.Column.Dimensions is ColumnDimensionsRectangularViewModel,
                p => ((ColumnDimensionsRectangularViewModel) p.Column.Dimensions).ContentHeight
            );

            AddPropertyNameEntry(
                nameof(PositionViewModel.Column) + '.' + nameof(ColumnViewModel.Dimensions) + '.' + "Diameter",
                p => p.Column.Dimensions is ColumnDimensionsCircularViewModel,
                p => ((ColumnDimensionsCircularViewModel) p.Column.Dimensions).ContentDiameter
            );

            // This uses the same key as the circular entry, so "Column.Dimensions.Diameter" gets a
            // second provider. The Dimensions type at deploy time decides which one applies.
            AddPropertyNameEntry(
                nameof(PositionViewModel.Column) + '.' + nameof(ColumnViewModel.Dimensions) + '.' + "Diameter",
                p => p.Column.Dimensions is ColumnDimensionsOvalViewModel,
                p => ((ColumnDimensionsOvalViewModel) p.Column.Dimensions).ContentDiameter
            );

            AddPropertyNameEntry(
                nameof(PositionViewModel.Column) + '.' + nameof(ColumnViewModel.Dimensions) + '.' + "Length",
                p => p.Column.Dimensions is ColumnDimensionsOvalViewModel,
                p => ((ColumnDimensionsOvalViewModel) p.Column.Dimensions).ContentLength
            );

            AddPropertyNameEntry(
                nameof(PositionViewModel.Column) + '.' + nameof(ColumnViewModel.Dimensions) + '.' + nameof(ColumnDimensionsWallViewModel.EffectiveLength),
                p => p.Column.Dimensions is ColumnDimensionsWallViewModel,
                p => ((ColumnDimensionsWallViewModel) p.Column.Dimensions).EffectiveLength.Content
            );

            // Slab entries always report a target, so the accessor reads Slab directly on each
            // deploy.
            AddPropertyNameEntry(
                nameof(PositionViewModel.Slab) + '.' + nameof(SlabViewModel.TopConcreteCover),
                p => true,
                p => p.Slab.TopConcreteCover.Content
            );

            AddPropertyNameEntry(
                nameof(PositionViewModel.Slab) + '.' + nameof(SlabViewModel.BottomConcreteCover),
                p => true,
                p => p.Slab.BottomConcreteCover.Content
            );

            // The literal segment "Thickness.Constant" differs from the member ConstantThickness;
            // the key has to match the failure's PropertyName, not the view model's member name.
            AddPropertyNameEntry(
                nameof(PositionViewModel.Slab) + '.' + "Thickness.Constant",
                p => true,
                p => p.Slab.ConstantThickness.Content
            );

            AddPropertyNameEntry(
                nameof(PositionViewModel.Slab) + '.' + "Thickness.Thickness1",
                p => true,
                p => p.Slab.Thickness1.Content
            );

            AddPropertyNameEntry(
                nameof(PositionViewModel.Slab) + '.' + "Thickness.Thickness2",
                p => true,
                p => p.Slab.Thickness2.Content
            );

            // This entry applies only when the reinforcement input is the ratio-height kind.
            AddPropertyNameEntry(
                nameof(PositionViewModel.Reinforcement) + '.' + nameof(ReinforcementViewModel.Input) + '.' + "ReinforcementRatio",
                p => p.Reinforcement.Input is ReinforcementInputRatioHeightViewModel,
                p => ((ReinforcementInputRatioHeightViewModel) p.Reinforcement.Input).Ratio.Content
            );
        }

        private void AddPropertyNameEntry(string propertyName, Predicate<PositionViewModel> canProvide, Func<PositionViewModel, IValidationViewModel> provide) {
            AddPropertyNameEntry(propertyName, new DelegateValidationTargetProvider<PositionViewModel>(canProvide, provide));
        }

        /// <summary>
        /// Creates the list on the first use of a key and appends otherwise, so repeated keys
        /// collect providers in registration order.
        /// </summary>
        private void AddPropertyNameEntry(string propertyName, IValidationTargetProvider<PositionViewModel> provider) {
            if (!m_validationPropertyMap.ContainsKey(propertyName)) {
                m_validationPropertyMap.Add(propertyName, new List<IValidationTargetProvider<PositionViewModel>>());
            }
            m_validationPropertyMap[propertyName].Add(provider);
        }
    }
}
