/*
 * Two providers that keep their own Model in step with a view controller's Model through a one-way
 * lambda binding. Each provider casts the controller's model with as to the type it serves, so a
 * model of any other type reaches Model as null. Both constructors follow the same steps: check
 * the controller, describe the binding, set its mode, and optionally sync once.
 */
using FentaVan.Extensions;
using SellaVia.Common;
using SellaVia.Data;
using RalroTia.Contracts;
using RalroTia.Services;
using System.Linq.Expressions;

namespace RalroTia
{
    public class PositionProvider : AbstractModelProvider<IPosition>
    {
        /// <summary>
        /// Held in a field so the provider keeps a reference to its binding node.
        /// </summary>
        private readonly FentaVan.Bindings.Nodes.LambdaBindingNode<IModel, IPosition> m_modelBinding;
        public PositionProvider(RalroTia.Services.IViewController viewController, bool initSync = true)
        {
            // Checked before the binding lambdas capture viewController.
            GuardExtensions.ThrowIfNull(() => viewController);

            var desc = new FentaVan.Bindings.LambdaBindingDescriptor<IModel, IPosition>(
                                                 () => viewController.Model,
                                                 () => Model,
                                                 false,
                                                 null,
                                                 model => model as IPosition,
                                                 null);

            m_modelBinding = new FentaVan.Bindings.Nodes.LambdaBindingNode<IModel, IPosition>(desc);
            // One way: changes flow from the controller's model into Model, never back.
            m_modelBinding.Mode = FentaVan.Bindings.BindingMode.OneWay;
            // With initSync false, Model keeps its default value until the binding next updates
            // the target.
            if (initSync)
            {
                m_modelBinding.ForceTargetUpdate();
            }
        }
    }


    public class ComponentProvider : AbstractModelProvider<StructureComponent>
    {
        private readonly FentaVan.Bindings.Nodes.LambdaBindingNode<IModel, StructureComponent> m_modelBinding;
        /// <summary>
        /// Same construction as PositionProvider, for StructureComponent models.
        /// </summary>
        public ComponentProvider(RalroTia.Services.IViewController viewController, bool initSync = true)
        {
            GuardExtensions.ThrowIfNull(() => viewController);

            var desc = new FentaVan.Bindings.LambdaBindingDescriptor<IModel, StructureComponent>(
                                                 () => viewController.Model,
                                                 () => Model,
                                                 false,
                                                 null,
                                                 model => model as StructureComponent,
                                                 null);

            m_modelBinding = new FentaVan.Bindings.Nodes.LambdaBindingNode<IModel, StructureComponent>(desc);
            m_modelBinding.Mode = FentaVan.Bindings.BindingMode.OneWay;
            if (initSync)
            {
                m_modelBinding.ForceTargetUpdate();
            }
        }
    }
}
