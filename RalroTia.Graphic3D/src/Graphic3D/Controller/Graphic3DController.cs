/*
 * Keeps a 3D view model's entity collection in step with the geometry service. The constructor
 * gets the service from the provider, subscribes to its property changes and builds slab, column
 * and arrangement models from its current 3D geometry. When the 3D geometry changes, the old
 * meshes and anchor parts leave the view model, each model updates, the new ones are added, and
 * the view is asked to redraw and zoom to fit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using devDept.Eyeshot.Entities;
using RalroTia.Contracts;
using RalroTia.Graphic3D.Graphic;
using RalroTia.Services;
using RalroTia.Windows.ViewModels;
using FentaVan.Extensions;

namespace RalroTia.Graphic3D.Controller
{
    internal class Graphic3DController
    {
        private Graphic3DViewModel _view3DDataContext;
        private IGeometryService m_geometryService;
        private IServiceProvider m_serviceProvider;

        private List<Entity> _entities = new List<Entity>();

        public Graphic3DController(Graphic3DViewModel view3DDataContext, IServiceProvider container)
        {
            m_serviceProvider = container;

            m_geometryService = m_serviceProvider.GetService<IGeometryService>();
            // From here on, each Geometry3D change the service reports rebuilds the scene through
            // geometryService_PropertyChanged.
            m_geometryService.PropertyChanged += geometryService_PropertyChanged;

            // The three models start from the geometry present at construction, but none is added
            // to the view model until the first rebuild.
            Slab3D = new Slab3D(m_geometryService.Geometry3D);
            Column3D = new Column3D(m_geometryService.Geometry3D);
            Arrangement3D = new Arrangement3D(m_geometryService.Geometry3D);

            _view3DDataContext = view3DDataContext;
        }

        public IEnumerable<Entity> Entities
        {
            get { return _entities;}
        }

        public Graphic3DViewModel View3DDataContext
        {
            get { return _view3DDataContext; }
            set
            {
                _view3DDataContext = value;

            }
        }

        public Slab3D Slab3D { get; protected set; }
        public Column3D Column3D { get; protected set; }
        public Arrangement3D Arrangement3D { get; protected set; }

        private void UpdateEntities(IGeometry3D geometry3D)
        {
            // Automatic invalidation stays off while entities are removed and added one by one,
            // and comes back only after the explicit redraw and zoom requests.
            View3DDataContext.AutoInvalidate = false;
            // Removal reads the models before Update runs, so the entities taken out are the ones
            // the previous rebuild added.
            View3DDataContext.Entities.Remove(Slab3D.Mesh);
            View3DDataContext.Entities.Remove(Column3D.Mesh);
            foreach (var rail3D in Arrangement3D.Rails)
            {
                View3DDataContext.Entities.Remove(rail3D.Sheet1Mesh);
                View3DDataContext.Entities.Remove(rail3D.Sheet2Mesh);
                foreach (var anchor3D in rail3D.Anchors)
                {
                    foreach (var anchorPart in anchor3D.AnchorParts)
                    {
                        View3DDataContext.Entities.Remove(anchorPart);
                    }
                }
            }

            // Updating between removal and re-adding means the meshes and anchor parts added below
            // are the refreshed ones.
            Slab3D.Update(geometry3D);
            Column3D.Update(geometry3D);
            Arrangement3D.Update(geometry3D);

            View3DDataContext.Entities.Add(Slab3D.Mesh);
            View3DDataContext.Entities.Add(Column3D.Mesh);
            foreach (var rail3D in Arrangement3D.Rails)
            {
                View3DDataContext.Entities.Add(rail3D.Sheet1Mesh);
                View3DDataContext.Entities.Add(rail3D.Sheet2Mesh);
                foreach (var anchor3D in rail3D.Anchors)
                {
                    foreach (var anchorPart in anchor3D.AnchorParts)
                    {
                        View3DDataContext.Entities.Add(anchorPart);
                    }
                }
            }

            View3DDataContext.RequestInvalidate();
            View3DDataContext.RequestZoomFit();
            View3DDataContext.AutoInvalidate = true;
        }

        private void geometryService_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // nameof yields the plain name Geometry3D, so only that property triggers a rebuild
            // and any other name is ignored.
            if (e.PropertyName == nameof(m_geometryService.Geometry3D))
            {
                UpdateEntities(m_geometryService.Geometry3D);
            }
        }
    }
}
