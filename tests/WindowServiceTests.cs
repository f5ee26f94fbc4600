using System;
using System.ComponentModel.Design;
using System.IO;
using FentaVan.IO;
using RalroTia.Contracts;
using RalroTia.Services;
using RalroTia.Windows.ViewModels;
using RalroTia.Windows.ViewModels.DockPanels;
using Xunit;

namespace RalroTia.Tests
{
    /// <summary>
    /// The services the start registers for its window, as far as they run without WPF: saving
    /// and the unsaved-changes question, the docking layout.
    /// </summary>
    public class WindowServiceTests
    {
        [Fact]
        public void SaveWritesTheProjectAndLeavesNothingToAskAbout()
        {
            ServiceContainer services = ProjectTests.StartNewProject(ERegion.UnitedKingdom);
            var loadSave = new LoadSaveService(new LoadSaveDocument(services), "RalroTia project (*.asfx)|*.asfx");
            services.AddService(typeof(ILoadSaveService), loadSave);
            ((IPosition)ProjectTests.Current(services)).Column.Location = EColumnLocation.Edge;
            Assert.True(new LoadSaveDocument(services).DataChanged());
            string file = Path.GetTempFileName();
            File.Delete(file);

            loadSave.FileName = file;
            loadSave.Save();

            Assert.True(File.Exists(file));
            // Asking would open a message box, which cannot run here.
            Assert.True(loadSave.SecurityQuestion());
            File.Delete(file);
        }

        [Fact]
        public void SaveThatFailsIsNotTakenForSaved()
        {
            ServiceContainer services = ProjectTests.StartNewProject(ERegion.UnitedKingdom);
            var document = new LoadSaveDocument(services);
            services.AddService(typeof(ILoadSaveService), new LoadSaveService(document, "RalroTia project (*.asfx)|*.asfx")
            {
                FileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "project.asfx")
            });
            ((IPosition)ProjectTests.Current(services)).Column.Location = EColumnLocation.Edge;

            // A save that fails lets the unsaved-changes question cancel the close.
            Assert.False(document.SaveFile());
            Assert.True(document.DataChanged());
        }

        [Fact]
        public void LayoutKeepsWhichPanesAreShownAndResetShowsThemAll()
        {
            Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "RalroTia"));
            var docking = (IDockingService)new DockingServiceFactory().CreateService();
            var input = new DockingPaneViewModel { SerializationTag = SerializationTags.Input };
            var view2D = new DockingPaneViewModel { SerializationTag = SerializationTags.View2D };
            docking.Manager.Panes.Add(input);
            docking.Manager.Panes.Add(view2D);
            input.IsVisible = false;

            docking.SaveLayout();
            docking.ResetLayout();
            Assert.True(input.IsVisible);
            // At a start the window hands over its docking control, which loads the layout.
            docking.DockSource = new object();

            Assert.False(input.IsVisible);
            Assert.True(view2D.IsVisible);
        }
    }
}
