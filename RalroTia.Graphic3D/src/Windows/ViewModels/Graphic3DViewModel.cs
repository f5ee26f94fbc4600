/*
 * View model that owns the entity and material collections a 3D view binds to, a transparency
 * value and an AutoInvalidate flag, and turns redraw and zoom requests into events. The collection
 * setters notify only when a different instance is assigned. Changing Transparency rewrites the
 * diffuse alpha of the "beton" material and then raises Invalidate, since that edit raises no
 * collection change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using FentaVan.Extensions;
using FentaVan.Windows.ViewModels;
using devDept.Eyeshot.Entities;
using devDept.Graphics;

namespace RalroTia.Windows.ViewModels
{
    public class Graphic3DViewModel : AbstractControlViewModel, IRequestSource
    {
        public event EventHandler? Invalidate;

        public event EventHandler? ZoomFit;

        /// <summary>
        /// Cached event args, reused for every notification of the matching property.
        /// </summary>
        private static readonly PropertyChangedEventArgs m_entitiesArgs = EventExtensions.CreatePropertyChangedArgs<Graphic3DViewModel>(o => o.Entities);

        private static readonly PropertyChangedEventArgs m_materialsArgs = EventExtensions.CreatePropertyChangedArgs<Graphic3DViewModel>(o => o.Materials);

        private static readonly PropertyChangedEventArgs m_transparencyArgs = EventExtensions.CreatePropertyChangedArgs<Graphic3DViewModel>(o => o.Transparency);

        private static readonly PropertyChangedEventArgs m_autoInvalidateArgs = EventExtensions.CreatePropertyChangedArgs<Graphic3DViewModel>(o => o.AutoInvalidate);

        private ObservableCollection<Entity>? m_entities;

        private ObservableCollection<KeyValuePair<string, Material>>? m_materials;

        private double m_transparency;

        public ObservableCollection<Entity>? Entities
        {
            get => m_entities;
            set
            {
                // Reference check: reassigning the same instance does nothing, while a new
                // collection with the same contents still notifies.
                if (ReferenceEquals(m_entities, value))
                {
                    return;
                }

                m_entities = value;
                firePropertyChangedEvent(m_entitiesArgs);
            }
        }

        public ObservableCollection<KeyValuePair<string, Material>>? Materials
        {
            get => m_materials;
            set
            {
                if (ReferenceEquals(m_materials, value))
                {
                    return;
                }

                m_materials = value;
                firePropertyChangedEvent(m_materialsArgs);
            }
        }

        public string Transparency_Text => "Transparency";
        public double Transparency
        {
            get => m_transparency;
            set
            {
                if (object.Equals(m_transparency, value))
                {
                    return;
                }

                m_transparency = value;
                // The double is truncated toward zero, so 49.9 becomes 49 and gives alpha
                // 255*51/100 = 130.
                TransparencyValueChanged((int)value);
                firePropertyChangedEvent(m_transparencyArgs);
            }
        }

        private bool m_autoInvalidate = false;
        public bool AutoInvalidate
        {
            get => m_autoInvalidate;
            set
            {
                if (object.Equals(m_autoInvalidate, value))
                {
                    return;
                }

                m_autoInvalidate = value;
                firePropertyChangedEvent(m_autoInvalidateArgs);
            }
        }


        /// <summary>
        /// Raises Invalidate for any listener on this request source; TransparencyValueChanged
        /// calls it after each alpha change.
        /// </summary>
        public void RequestInvalidate()
        {
            Invalidate?.Invoke(this, EventArgs.Empty);
        }

        public void RequestZoomFit()
        {
            ZoomFit?.Invoke(this, EventArgs.Empty);
        }

        public void TransparencyValueChanged(int transparency)
        {
            // Diffuse is assigned on the material taken from the "beton" pair; the pair in the
            // collection is not replaced.
            var material = Materials.Where(n => n.Key == "beton").FirstOrDefault().Value;
            // Integer arithmetic: 50 gives 255*(100-50)/100 = 127, 100 gives 0 and 0 gives 255.
            // Color.FromArgb accepts only 0..255, so the input is expected to be 0..100.
            var alpha = 255 * (100 - transparency) / 100;
            material.Diffuse = Color.FromArgb(alpha, Color.White);
            RequestInvalidate();
        }

        public Graphic3DViewModel()
        {
            Materials = new ObservableCollection<KeyValuePair<string, Material>>();
            Entities = new ObservableCollection<Entity>();

            // Loads the texture from an application resource through a pack URI.
            var image = new Bitmap(System.Windows.Application.GetResourceStream(new Uri("pack://application:,,,/RalroTia.Graphic3D;component/Images/beton.jpg")).Stream);
            var betonMaterial = new Material(Color.FromArgb(100, 100, 100), System.Drawing.Color.White, 1, 0, image)
            {
                Density = 0.0025,
            };
            // These three are solid colours at full alpha. Only the "beton" material carries the
            // texture and later has its alpha changed.
            var columnMaterial = new Material(Color.FromArgb(255, Color.Gray));
            var anchorMaterial = new Material(Color.FromArgb(255, Color.SteelBlue));
            var sheetMaterial = new Material(Color.FromArgb(255, Color.SkyBlue));

            Materials.Add(new KeyValuePair<string, Material>("beton", betonMaterial));
            Materials.Add(new KeyValuePair<string, Material>("column", columnMaterial));
            Materials.Add(new KeyValuePair<string, Material>("anchor", anchorMaterial));
            Materials.Add(new KeyValuePair<string, Material>("sheet", sheetMaterial));


            // Set after the materials are added, because the setter looks up "beton". The value
            // must also differ from the default 0, or the equality check returns early and no
            // alpha is applied.
            Transparency = 50;
        }
    }
}
