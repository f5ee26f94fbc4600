/*
 * Tests what ServiceComposition.Create joins besides the services: CalculationSelector, an empty
 * plug-in that the test configuration lists, and the framework view interface that views attach to
 * in order to hear of model changes.
 */
using System.ComponentModel;
using FentaVan.Extensions;
using RalroTia.Contracts;
using RalroTia.Services;
using SellaVia.Common;
using SellaVia.Design;
using Xunit;

namespace RalroTia.Tests
{
    /// <summary>
    /// A plug-in that the tests' configuration file lists.
    /// </summary>
    [PlugInName("Calculation selector")]
    public class CalculationSelector : IPlugIn
    {
        /// <summary>
        /// Activate does nothing, because only the plug-in's loading and its name are checked.
        /// </summary>
        public void Activate(IApplicationServices applicationServices)
        {
        }
    }

    /// <summary>
    /// What the start joins besides the services: the plug-ins of the configuration and the
    /// framework's view of the view controller.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void PlugInListedInTheConfigurationIsLoadedAndAMissingLibrarySkipped()
        {
            var services = ServiceComposition.Create();

            // Exactly one plug-in must load, so any other configured entry must be skipped without
            // stopping the start.
            IPlugInProxy proxy = Assert.Single(services.GetService<IPlugInService>().PlugIns);
            Assert.Equal("Calculation selector", proxy.Name);
            Assert.IsType<CalculationSelector>(proxy.PlugIn);
        }

        [Fact]
        public void FrameworkViewsHearOfEveryNewModel()
        {
            var services = ProjectTests.StartNewProject(ERegion.UnitedKingdom);
            var view = new RecordingView();
            // The view attaches through the framework's own view controller interface, not the one
            // from Contracts.
            services.GetService<SellaVia.Common.IViewController>().Attach(view);

            // Copying makes a new current model, which attached views must hear of as an "IModel"
            // change.
            services.GetService<IDataElementService>().CopyDataElement();

            Assert.Contains("IModel", view.Names);
        }

        private class RecordingView : IView
        {
            public System.Collections.Generic.List<string> Names { get; } = new System.Collections.Generic.List<string>();

            public void ModelPropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                Names.Add(e.PropertyName);
            }
        }
    }
}
