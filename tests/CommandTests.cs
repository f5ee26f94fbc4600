using System.ComponentModel.Design;
using System.IO;
using FentaVan.Extensions;
using RalroTia.Contracts;
using RalroTia.Services;
using RalroTia.Windows.Commands;
using Xunit;

namespace RalroTia.Tests
{
    /// <summary>
    /// The wrapper through which WPF bindings run the framework's commands (RalroTia.Windows.Commands); WPF's ICommand
    /// lives in System.dll, so the wrapper runs without WPF.
    /// </summary>
    public class CommandTests
    {
        [Fact]
        public void WrappedCommandRunsWithTheBindingsParameterAndRefusesOneOfAnotherType()
        {
            ServiceContainer services = ProjectTests.StartNewProject(ERegion.UnitedKingdom);
            System.Windows.Input.ICommand save = new UiWrapperCommand(services.GetService<IViewController>().SaveModelCommand);
            string file = Path.GetTempFileName();
            File.Delete(file);

            Assert.False(save.CanExecute(42));
            Assert.True(save.CanExecute(file));
            save.Execute(file);

            Assert.True(File.Exists(file));
            File.Delete(file);
        }
    }
}
