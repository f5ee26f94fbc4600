using SellaVia.Common;
using System.ComponentModel;

namespace RalroTia.Services
{
    /// <summary>
    /// Also derives from the SellaVia IViewController of the same name, so that base type has to be
    /// written fully qualified here.
    /// </summary>
    public interface IViewController : SellaVia.Common.IViewController, IService, IController, INotifyPropertyChanged, IWorkPlace
    {
        /// <summary>
        /// Gets the LoadModelCommand.
        /// </summary>
        AbstractCommand<string> LoadModelCommand { get; }

        /// <summary>
        /// Gets the SaveModelCommand.
        /// </summary>
        AbstractCommand<string> SaveModelCommand { get; }

        /// <summary>
        /// Gets the NewModelCommand.
        /// </summary>
        AbstractCommand<object> NewModelCommand { get; }
    }
}
