using SellaVia.Design;

namespace SellaVia.Common
{
    /// <summary>
    /// Contract of a plug-in. Plug-in types are found by reflection and created through their
    /// parameterless constructor.
    /// </summary>
    public interface IPlugIn
    {
        /// <summary>
        /// Activates the plug-in inside the host application.
        /// </summary>
        /// <param name="applicationServices">Services the host offers to plug-ins.</param>
        void Activate(IApplicationServices applicationServices);
    }
}
