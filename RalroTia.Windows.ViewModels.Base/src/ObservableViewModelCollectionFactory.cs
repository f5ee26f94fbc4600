using System;
using FentaVan.Extensions;

namespace RalroTia.Windows.ViewModels
{
    /// <summary>
    /// This class represents a factory for observable view-model collection
    /// </summary>
    /// <typeparam name="ViewModelType">The type of the view model.</typeparam>
    /// <typeparam name="ModelType">Type type of the model (value type)</typeparam>
	public class ObservableViewModelCollectionFactory<ViewModelType, ModelType>
	{
		#region private fields

		/// <summary>
		/// Builds one view-model per model; called on construction, on Reset and for each added
		/// item.
		/// </summary>
		private readonly Func<ModelType, ViewModelType>			m_creator;
		/// <summary>
		/// Decides which view-models belong to a model; removal depends on it matching every
		/// view-model to be dropped.
		/// </summary>
		private readonly Func<ModelType, ViewModelType, bool>	m_equalityComparer;

		#endregion

		#region .ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="ObservableViewModelCollectionFactory{ViewModelType, ModelType}"/> class.
        /// </summary>
        /// <param name="creator">The creator.</param>
        /// <param name="equalityComparer">The equality comparer.</param>
		public ObservableViewModelCollectionFactory(Func<ModelType, ViewModelType> creator, Func<ModelType, ViewModelType, bool> equalityComparer)
		{
			m_creator = creator.ThrowIfNull("creator");
			m_equalityComparer = equalityComparer.ThrowIfNull("equalityComparer");
		}

		#endregion

		#region public methods

		/// <summary>
		/// Creates a view-model for the given model.
		/// </summary>
		/// <param name="model">THE model.</param>
		public ViewModelType Create(ModelType model)
		{
			return m_creator(model);
		}

		/// <summary>
		/// Determines whether the specified viewmodel is assoziated with the given model.
		/// </summary>
		/// <param name="viewModel">The view model.</param>
		/// <param name="model">>The model.</param>
		/// <returns>
		///   <c>true</c> if the specified view model is assoziated with the given model; otherwise, <c>false</c>.
		/// </returns>
		public bool IsAssoziatedViewModel(ViewModelType viewModel, ModelType model)
		{
			// Note the argument order: the comparer takes the model first, unlike this method.
			return m_equalityComparer(model, viewModel);
		}

		#endregion
	}
}
