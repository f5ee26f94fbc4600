using SellaVia.Common;
using RalroTia.Contracts;
using System.ComponentModel;

namespace RalroTia.Services
{
    /// <summary>
    /// Defines the <see cref="IGeometryService" />
    /// </summary>
    public interface IGeometryService : IService, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the GeometryModel
        /// </summary>
        IGeometryModel GeometryModel { get; }

        /// <summary>
        /// Gets the Plan
        /// </summary>
        IPlanGeometry Plan { get; }

        /// <summary>
        /// Gets the Section
        /// </summary>
        ISectionGeometry Section { get; }

        /// <summary>
        /// Gets the Geometry3D
        /// </summary>
        IGeometry3D Geometry3D { get; }

        /// <summary>
        /// The CreateGeometryModel
        /// </summary>
        /// <param name="position">The position<see cref="IPosition" /></param>
        /// <returns>The <see cref="IGeometryModel" /></returns>
        IGeometryModel CreateGeometryModel(IPosition position);

        /// <summary>
        /// The CreateInputGraphicGeometry
        /// </summary>
        /// <param name="position">The position<see cref="IPosition" /></param>
        /// <returns>The <see cref="IInputGraphicGeometry" /></returns>
        IInputGraphicGeometry CreateInputGraphicGeometry(IPosition position);

        /// <summary>
        /// The CreatePlanResultGraphicGeometry
        /// </summary>
        /// <param name="position">The position<see cref="IPosition" /></param>
        /// <returns>The <see cref="IPlanResultGraphicGeometry" /></returns>
        IPlanResultGraphicGeometry CreatePlanResultGraphicGeometry(IPosition position);

        /// <summary>
        /// The CreateSectionResultGraphicGeometry
        /// </summary>
        /// <param name="position">The position<see cref="IPosition" /></param>
        /// <returns>The <see cref="ISectionResultGraphicGeometry" /></returns>
        ISectionResultGraphicGeometry
            CreateSectionResultGraphicGeometry(IPosition position);

        /// <summary>
        /// Whether rail positions and directions are drawn.
        /// </summary>
        bool ShowRailPositionAndDirection { get; set; }
        /// <summary>
        /// Whether virtual openings are drawn.
        /// </summary>
        bool ShowVirtualOpenings { get; set; }
        /// <summary>
        /// Whether the u0 perimeter is drawn, as returned by the perimeter service's Get_u0.
        /// </summary>
        bool ShowU0 { get; set; }
        /// <summary>
        /// Whether the u1* perimeter is drawn, as returned by Get_u1Star.
        /// </summary>
        bool ShowU1Star { get; set; }
        /// <summary>
        /// Whether the perimeter lines at the anchors are drawn.
        /// </summary>
        bool ShowAnchorPerimeterLines { get; set; }
        /// <summary>
        /// Whether shear stress is drawn.
        /// </summary>
        bool ShowShearstress { get; set; }
        /// <summary>
        /// Creates the plan geometry for the given position, the same type as the Plan property.
        /// </summary>
        IPlanGeometry CreatePlanGeometry(IPosition position);

        /// <summary>
        /// Creates the section geometry for the given position, the same type as the Section
        /// property.
        /// </summary>
        ISectionGeometry CreateSectionGeometry(IPosition position);

        /// <summary>
        /// Whether the EC2 calculation runs the previous arrangement algorithm; copied into each
        /// geometry model created afterwards.
        /// </summary>
        bool UseOldArrangement { get; set; }

        /// <summary>
        /// Always null; its name is raised once the plan and section were rebuilt.
        /// </summary>
        object Geometry2D { get; }
    }
}
