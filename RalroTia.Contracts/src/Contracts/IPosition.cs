using RalroTia.Contracts.Results;
using SellaVia.Common;
using SellaVia.Measurement;
using System.ComponentModel;
using FentaVan.Extensions;
using SellaVia.Data;
using SellaVia.Services;
using FentaVan.Formula.Core;


namespace RalroTia.Contracts
{
    /// <summary>
    /// Model of one punching-shear position. It raises property change events, so views bound to it
    /// can refresh when any input changes.
    /// </summary>
    public interface IPosition : IModel, INotifyPropertyChanged
    {


        #region Properties        

        /// <summary>
        /// Gets or sets the name, which appears in DataExplorer.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Selects which result contract applies, ACI 318 or AS 3600.
        /// </summary>
        EDesignCode DesignCode { get; set; }

        ERegion Region { get; set; }

        /// <summary>
        /// Getter only: callers edit the column's members and never swap the column itself.
        /// </summary>
        IColumn Column { get; }

        /// <summary>
        /// Gets the slab.
        /// </summary>
        /// <value>
        /// The slab.
        /// </value>
        ISlab Slab { get; }

        /// <summary>
        /// Gets the openings.
        /// </summary>
        /// <value>
        /// The openings.
        /// </value>
        IOpenings Openings { get; }

        IReinforcement Reinforcement { get; }

        ILoading Loading { get; }

        /// <summary>
        /// Einstellungen - RalroTia
        /// </summary>
        IRalroTiaConfiguartion RalroTia { get; }

        /// <summary>
        /// Holds the computed rail arrangement. It is kept apart from the input members above.
        /// </summary>
        IPositionResults Results { get; }

        #endregion
    }
}
