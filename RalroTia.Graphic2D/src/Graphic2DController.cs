/*
 * Connects a 2D picture to the geometry service. Once a picture is assigned, it builds a plan part
 * and a section part on that picture's viewport, seeds their visibility flags from the Options2D
 * settings, and listens for geometry changes. When the service reports a Geometry2D change,
 * RefeshAll clears the picture, re-adds both parts, loads them from the service's Plan and Section
 * data and places the section next to the plan. The visibility setters and the plan
 * transformations do nothing until a picture is assigned, because each first checks that the parts
 * exist.
 */
using SellaVia;
using FentaVan.ViewGraphic;
using System;
using System.ComponentModel;
using FentaVan.Extensions;
using RalroTia.Services;

namespace RalroTia.Graphic2D
{
    internal class Graphic2DController
    {
        private IServiceProvider m_serviceProvider;
        private IGeometryService m_geometryService;

        private vp_Picture m_Picture;

        // Elements
        private Plan m_Plan;
        private Section m_Section;

        // Element Visibility
        private bool m_PlanVisibility = true;
        private bool m_SectionVisibility = true;

        public Graphic2DController(IServiceProvider container)
        {
            m_serviceProvider = container;
            // The geometry service is fetched once here. The Picture setter casts it to
            // INotifyPropertyChanged, so it must be registered and implement that interface before
            // a picture is assigned.
            m_geometryService = m_serviceProvider.GetService<IGeometryService>();

            // Without a validation service (RalroTia.Validation) the openings keep the colours they were drawn with.
            var validationService = m_serviceProvider.GetService<RalroTia.Services.IValidationService>();
            // The handler ignores which property changed, so any change on the validation service
            // recolours the plan and redraws the viewport.
            if (validationService != null)
                ((INotifyPropertyChanged)validationService).PropertyChanged += (s, e) =>
                {
                    RefreshValidationState();
                };
        }

        public vp_Picture Picture
        {
            get => m_Picture;
            set
            {
                // Assigning the same picture again does nothing, which keeps the geometry handler
                // from being subscribed twice.
                if (m_Picture != value)
                {
                    // The handler is removed from the old picture before the swap and added again
                    // for the new one, so exactly one subscription exists per assigned picture.
                    // The old picture is emptied of its parts.
                    if (m_Picture != null)
                    {
                        ((INotifyPropertyChanged)m_geometryService).PropertyChanged -= new PropertyChangedEventHandler(GeometryService_PropertyChanged);
                        m_Picture.Clear();
                    }

                    m_Picture = value;

                    if (m_Picture != null)
                    {
                        ((INotifyPropertyChanged)m_geometryService).PropertyChanged += new PropertyChangedEventHandler(GeometryService_PropertyChanged);

                        // Plan and section are created for the new viewport but are not added to
                        // the picture here. RefeshAll adds them on the next Geometry2D change, so
                        // a fresh picture stays empty until then.
                        m_Plan = new Plan(m_Picture.Viewport);
                        m_Plan.DimLineVisibility = SellaVia.Setting.GetValue<bool>("Options2D", "DimLineVisibility", true);
                        m_Plan.PerimeterVisibility = SellaVia.Setting.GetValue<bool>("Options2D", "PerimeterVisibility", true);
                        m_Plan.CoordinateSystemVisibility = SellaVia.Setting.GetValue<bool>("Options2D", "CoordinateSystemVisibility", true);
                        // Only the flag is read here; m_Plan.Visible is set from it in RefeshAll.
                        m_PlanVisibility = SellaVia.Setting.GetValue<bool>("Options2D", "PlanVisibility", true);

                        m_Section = new Section(m_Picture.Viewport);
                        m_Section.DimLineVisibility = SellaVia.Setting.GetValue<bool>("Options2D", "DimLineVisibility", true);
                        m_SectionVisibility = SellaVia.Setting.GetValue<bool>("Options2D", "SectionVisibility", true);
                    }
                }
            }
        }
        public bool DimLineVisibility
        {
            get
            {
                if (m_Plan == null)
                {
                    return false;
                }
                return m_Plan.DimLineVisibility;
            }
            set
            {
                if (m_Plan != null)
                {
                    // One flag drives both parts. m_Section is non-null whenever m_Plan is,
                    // because the Picture setter creates them together.
                    m_Plan.DimLineVisibility = value;
                    m_Section.DimLineVisibility = value;

                    m_Picture.Reset();
                    m_Picture.Viewport.Refresh();

                    m_Picture.Viewport.Cover.Focus();

                    // The value is read back through the getter, so the stored string is what the
                    // plan now reports, "True" or "False" from bool.ToString.
                    SellaVia.Setting.SetValue("Options2D", "DimLineVisibility", DimLineVisibility.ToString());
                }
            }
        }
        public bool PerimeterVisibility
        {
            get
            {
                if (m_Plan == null)
                {
                    return false;
                }
                return m_Plan.PerimeterVisibility;
            }
            set
            {
                if (m_Plan != null)
                {
                    m_Plan.PerimeterVisibility = value;

                    m_Picture.Reset();
                    m_Picture.Viewport.Refresh();

                    m_Picture.Viewport.Cover.Focus();

                    SellaVia.Setting.SetValue("Options2D", "PerimeterVisibility", PerimeterVisibility.ToString());
                }
            }
        }
        public bool PlanVisibility
        {
            get => m_PlanVisibility;
            set
            {
                // Without a plan the new value is dropped, and the getter keeps returning the old
                // flag.
                if (m_Plan != null)
                {
                    m_PlanVisibility = value;

                    m_Plan.Visible = value;

                    m_Picture.Reset();
                    m_Picture.Viewport.Refresh();

                    m_Picture.Viewport.Cover.Focus();

                    SellaVia.Setting.SetValue("Options2D", "PlanVisibility", PlanVisibility.ToString());
                }
            }
        }
        public bool SectionVisibility
        {
            get => m_SectionVisibility;
            set
            {
                if (m_Section != null)
                {
                    m_SectionVisibility = value;

                    m_Section.Visible = value;

                    m_Picture.Reset();
                    m_Picture.Viewport.Refresh();

                    m_Picture.Viewport.Cover.Focus();

                    SellaVia.Setting.SetValue("Options2D", "SectionVisibility", SectionVisibility.ToString());
                }
            }
        }
        public bool CoordinateSystemVisibility
        {
            get
            {
                if (m_Plan == null)
                {
                    return false;
                }
                return m_Plan.CoordinateSystemVisibility;
            }
            set
            {
                if (m_Plan != null)
                {
                    m_Plan.CoordinateSystemVisibility = value;

                    m_Picture.Reset();
                    m_Picture.Viewport.Refresh();

                    m_Picture.Viewport.Cover.Focus();

                    SellaVia.Setting.SetValue("Options2D", "CoordinateSystemVisibility", CoordinateSystemVisibility.ToString());
                }
            }
        }
        private void GeometryService_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property names raised by the geometry service are ignored.
            if (e.PropertyName == nameof(IGeometryService.Geometry2D))
            {
                RefeshAll();
            }
        }
        private void RefeshAll()
        {
            m_Picture.Clear();

            // Plan
            m_Picture.Add(m_Plan);
            m_Plan.Refresh(m_geometryService.Plan);
            m_Plan.Reset();
            m_Plan.Visible = m_PlanVisibility;

            // The section is placed relative to the refreshed plan, so this line must come after
            // the plan's Refresh and Reset. For example, plan bounds Left 100 and Top 800 with a
            // coordinate system offset X of 20 give (120, 300), which is passed to the section's
            // Move.
            var SectionOffset = new SellaVia.Math.Vector2D(m_Plan.Bounds.Left + m_Plan.CoordinateSystemOffSet.X, m_Plan.Bounds.Top - 500);

            // Section
            m_Picture.Add(m_Section);
            m_Section.Refresh(m_geometryService.Section);
            m_Section.Move(SectionOffset.X, SectionOffset.Y);
            m_Section.Visible = m_SectionVisibility;

            // Refresh
            m_Picture.Reset();
            m_Picture.Viewport.Refresh();

            // Focus
            m_Picture.Viewport.Cover.Focus();
        }
        private void RefreshValidationState()
        {
            // Null-conditional calls are used because validation events can arrive before any
            // picture is assigned. Only the plan is recoloured.
            m_Plan?.RefreshValidationState();
            m_Picture?.Viewport.Refresh();
        }
        /// <summary>
        /// This and the transformation methods below act on the plan only: the section is not
        /// transformed, nothing is saved to settings, and focus is not moved.
        /// </summary>
        public void SetBaseTransformation()
        {
            if (m_Plan != null)
            {
                m_Plan.SetBaseTransformation();
                m_Picture.Reset();
                m_Picture.Viewport.Refresh();
            }
        }
        public void MirrorOn_X_Axis()
        {
            if (m_Plan != null)
            {
                m_Plan.MirrorOn_X_Axis();
                m_Picture.Reset();
                m_Picture.Viewport.Refresh();
            }
        }
        public void MirrorOn_Y_Axis()
        {
            if (m_Plan != null)
            {
                m_Plan.MirrorOn_Y_Axis();
                m_Picture.Reset();
                m_Picture.Viewport.Refresh();
            }
        }
        public void Rotation(double angle_DEG)
        {
            if (m_Plan != null)
            {
                m_Plan.Rotation(angle_DEG);
                m_Picture.Reset();
                m_Picture.Viewport.Refresh();
            }
        }
    }
}
