/*
 * Exposes the text fields of a StructureProject (three project rows, two author rows and a project
 * number) as bindable string properties, with fixed label strings beside them. Getters fall back
 * to an empty string while no project is assigned. Setters write straight into the project and
 * raise a change event only when the value differs. Assigning a different Project instance raises
 * a Project change, which a constructor-registered handler turns into change events for all six
 * value properties, so bound views re-read the new project.
 */
using System;
using System.ComponentModel;
using FentaVan.Extensions;
using FentaVan.Windows.ViewModels;
using SellaVia.Data;

namespace RalroTia.Windows.ViewModels.Input
{
    public class ProjectViewModel : AbstractControlViewModel
    {
        public ProjectViewModel()
        {
            // Registered against the Project property name, so one Project assignment fans out to
            // every field that reads from it. The static args used here are initialized before any
            // instance constructor runs.
            this.AddHandler((s, e) =>
            {                                
                firePropertyChangedEvent(m_projectRow1ValueArgs);
                firePropertyChangedEvent(m_projectRow2ValueArgs);
                firePropertyChangedEvent(m_projectRow3ValueArgs);
                firePropertyChangedEvent(m_authorRow1ValueArgs);
                firePropertyChangedEvent(m_authorRow2ValueArgs);
                firePropertyChangedEvent(m_projectNumberValueArgs);                              
            }, m_projectArgs.PropertyName);
        }

        #region 工程名称                        
        public string Project_Description
        {
            get => "Project";
        }
        
        /// <summary>
        /// Static, so it is built once and shared by all instances. The constructor relies on its
        /// PropertyName to register the fan-out handler.
        /// </summary>
        private static readonly PropertyChangedEventArgs m_projectArgs =
            EventExtensions.CreatePropertyChangedArgs<ProjectViewModel>(o => o.Project);

        private StructureProject m_project;
                
        public String ProjectRow1_Value
        {
            // With no project this returns an empty string, not null. For a project whose BP0 is
            // "A", it returns "A".
            get
            {
                if (Project != null)
                    return Project.BP0;

                return string.Empty;
            }

            // Requires Project to be assigned, because it reads Project.BP0 directly. Assigning
            // "A" when BP0 is already "A" changes nothing and raises no event.
            set
            {   
                if (Project.BP0 != value)
                {
                    Project.BP0 = value;
                    firePropertyChangedEvent(m_projectRow1ValueArgs);
                }
            }
        }

        public String ProjectRow2_Value
        {
            get
            {
                if (Project != null)
                    return Project.BP1;

                return string.Empty;
            }

            set
            {
                if (Project.BP1 != value)
                {
                    Project.BP1 = value;
                    firePropertyChangedEvent(m_projectRow2ValueArgs);
                }
            }
        }

        public String ProjectRow3_Value
        {
            get
            {
                if (Project != null)
                    return Project.BP2;

                return string.Empty;
            }

            set
            {
                if (Project.BP2 != value)
                {
                    Project.BP2 = value;
                    firePropertyChangedEvent(m_projectRow3ValueArgs);
                }
            }
        }

        #endregion

        #region 联系人信息
        public String Author_Description
        {
            get => "Designer";
        }

        /// <summary>
        /// Only the enabling transition re-announces the author rows. Changing from false to true
        /// raises this property's event and then both author value events. Changing to false raises
        /// this property's event alone.
        /// </summary>
        public bool IsAuthorSavingEnabled
        {
            get => m_isAuthorSavingEnabled;
            set
            {
                if (m_isAuthorSavingEnabled != value)
                {
                    m_isAuthorSavingEnabled = value;
                    firePropertyChangedEvent(m_isAuthorSavingEnabledArgs);

                    if (value == true)
                    {
                        firePropertyChangedEvent(m_authorRow1ValueArgs);
                        firePropertyChangedEvent(m_authorRow2ValueArgs);
                    }
                }
            }
        }        

        public String AuthorRow1_Value
        {
            get
            {
                if (Project != null)
                    return Project.Adr0;
                
                return string.Empty;
            }

            // Like the other value setters, it needs a non-null Project and raises an event only
            // for a real change.
            set
            {
                if (Project.Adr0 != value)
                {
                    Project.Adr0 = value;
                    firePropertyChangedEvent(m_authorRow1ValueArgs);
                }                
            }
        }

        public String AuthorRow2_Value
        {
            get
            {
                if (Project != null)
                    return Project.Adr1;

                return string.Empty;
            }

            set
            {
                if (Project.Adr1 != value)
                {
                    Project.Adr1 = value;
                    firePropertyChangedEvent(m_authorRow2ValueArgs);
                }
            }
        }
        #endregion

        #region 工程编号
        public String ProjectNumber_Description
        {
            get => "Project Number";
        }

        /// <summary>
        /// The project number follows the same rules as the other rows: an empty string when there
        /// is no project, and a notification only on change.
        /// </summary>
        public String ProjectNumber_Value
        {
            get
            {
                if (Project != null)
                    return Project.PrNr;
                
                return string.Empty;
            }

            set
            {
                if (Project.PrNr != value)
                {
                    Project.PrNr = value;
                    firePropertyChangedEvent(m_projectNumberValueArgs);
                }
            }
        }
        #endregion

        #region StructureProject
        /// <summary>
        /// Each cached args instance below is created once and reused for every notification of its
        /// property. This avoids allocating new event args on each change.
        /// </summary>
        private static readonly PropertyChangedEventArgs m_isAuthorSavingEnabledArgs =
            EventExtensions.CreatePropertyChangedArgs<ProjectViewModel>(o => o.IsAuthorSavingEnabled);

        private bool m_isAuthorSavingEnabled;

        private static readonly PropertyChangedEventArgs m_projectRow1ValueArgs =
            EventExtensions.CreatePropertyChangedArgs<ProjectViewModel>(o => o.ProjectRow1_Value);

        private static readonly PropertyChangedEventArgs m_projectRow2ValueArgs =
            EventExtensions.CreatePropertyChangedArgs<ProjectViewModel>(o => o.ProjectRow2_Value);

        private static readonly PropertyChangedEventArgs m_projectRow3ValueArgs =
            EventExtensions.CreatePropertyChangedArgs<ProjectViewModel>(o => o.ProjectRow3_Value);

        private static readonly PropertyChangedEventArgs m_authorRow1ValueArgs =
            EventExtensions.CreatePropertyChangedArgs<ProjectViewModel>(o => o.AuthorRow1_Value);

        private static readonly PropertyChangedEventArgs m_authorRow2ValueArgs =
            EventExtensions.CreatePropertyChangedArgs<ProjectViewModel>(o => o.AuthorRow2_Value);

        private static readonly PropertyChangedEventArgs m_projectNumberValueArgs =
            EventExtensions.CreatePropertyChangedArgs<ProjectViewModel>(o => o.ProjectNumber_Value);

        public StructureProject Project
        {
            get => m_project;
            // The comparison is by reference, so any different instance triggers the fan-out, even
            // one with identical field values. Reassigning the same instance raises nothing. Edits
            // made directly on that object therefore stay unannounced unless the value properties
            // are set.
            set
            {
                if(!ReferenceEquals(m_project, value))
                {
                    m_project = value;                    
                    firePropertyChangedEvent(m_projectArgs);
                }
            }
        }
        #endregion
    }
}
