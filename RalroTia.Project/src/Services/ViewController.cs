/*
 * Serves as the view controller: it holds the model being shown, passes the model's property
 * changes on to attached views, and carries the load, save and new-model commands. It also keeps
 * the workplace name and raises WorkPlaceChanged when that name changes. PropertyChanged is raised
 * through a gate that passes events only while Enabled is true, and Enabled starts false, except
 * in Refresh, which always raises the Model notification. It sets and can refill the static
 * StructureComponent.SpecificationForNewPosition, which is shared across the whole process.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Reflection;
using System.Windows;
using FentaVan.Extensions;
using SellaVia.Common;
using SellaVia.Data;
using RalroTia.Project;
using RalroTia.Project.Commands;

namespace RalroTia.Services
{
    /// <summary>
    /// 视图控制器服务。
    /// </summary>
    internal class ViewController : AbstractNotifyPropertyChanged, IViewController, IDelayLoadService
    {
        #region 静态字段
        /// <summary>
        /// The Model event arguments are reused by both the Model setter and Refresh.
        /// </summary>
        private static readonly PropertyChangedEventArgs m_modelArgs = EventExtensions.CreatePropertyChangedArgs<ViewController>(o => o.Model);
        #endregion

        #region 构造函数
        /// <summary>
        /// 初始化 ViewController 类的新实例。
        /// </summary>
        public ViewController()
        {
            // A default position named "1", with column reference "1", is the starting model, so
            // Model is never null right after construction.
            Position defaultPosition = new Position() { Name = "1" };
            defaultPosition.Column.ColumnReference = "1";
            // This notification is swallowed because Enabled is still false at this point.
            this.Model = defaultPosition;
            // The same default object is stored in the static slot used as the template for new
            // positions, so edits to the default model also change that template.
            StructureComponent.SpecificationForNewPosition = defaultPosition;
            this.m_loadModelCommand = new LoadFileCommand();
            this.m_saveModelCommand = new SaveFileCommand();
            this.m_newModelCommand = new CreateNewDataCommand();
        }
        #endregion

        #region 事件
        /// <summary>
        /// 当工作区改变时触发的事件。
        /// </summary>
        public event IWorkPlace.WorkPlaceChangedEventHandler WorkPlaceChanged;
        #endregion

        #region 属性
        /// <summary>
        /// 获取该系统服务的名称。
        /// </summary>
        public string Name
        {
            get { return base.GetType().FullName; }
        }

        /// <summary>
        /// 获取或设置是否启用视图依赖更新。
        /// </summary>
        public bool Enabled
        {
            // Setting Enabled raises no event; views catch up only on the next notification or
            // Refresh.
            get { return this.m_enabled; }
            set
            {
                this.m_enabled = value;
            }
        }

        /// <summary>
        /// 获取或设置视图展示的模型。
        /// </summary>
        public IModel Model
        {
            get { return this.m_model; }
            set
            {
                // Assigning the current reference again does nothing, including raising no event.
                if (this.m_model != value)
                {
                    if (this.m_model != null)
                    {
                        // The handler is removed from the old model before the new one is hooked,
                        // so a replaced model no longer forwards its changes.
                        this.m_model.RemoveHandler(this.ModelPropertyChanged);
                    }

                    this.m_model = value;
                    if (this.m_model != null)
                    {
                        this.m_model.AddHandler(this.ModelPropertyChanged);
                    }

                    // This goes through the Enabled gate, so the model is switched even when no
                    // notification is raised.
                    this.firePropertyChangedEvent(m_modelArgs);
                }
            }
        }

        /// <summary>
        /// 获取或设置工作区名称。
        /// </summary>
        public string WorkPlace
        {
            get
            {
                return this.m_workPlace;
            }

            set
            {
                // A workplace change raises WorkPlaceChanged only, never PropertyChanged.
                if (!string.Equals(this.m_workPlace, value))
                {
                    this.m_workPlace = value;
                    this.fireWorkPlaceChanged();
                }
            }
        }

        /// <summary>
        /// 获取加载模型命令。
        /// </summary>
        public AbstractCommand<string> LoadModelCommand { get { return this.m_loadModelCommand; } }

        /// <summary>
        /// 获取保存模型命令。
        /// </summary>
        public AbstractCommand<string> SaveModelCommand { get { return this.m_saveModelCommand; } }

        /// <summary>
        /// 获取新建模型命令。
        /// </summary>
        public AbstractCommand<object> NewModelCommand { get { return this.m_newModelCommand; } }
        #endregion

        #region 方法
        /// <summary>
        /// 模型属性值改变时触发的事件。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The model's own event arguments are re-raised by the controller, so views see the
            // model's property names, subject to Enabled.
            this.firePropertyChangedEvent(e);
        }

        /// <summary>
        /// 绑定视图。
        /// </summary>
        /// <param name="view">视图。</param>
        /// <exception cref="ArgumentNullException"><paramref name="view"/> 是 null。</exception>
        public void Attach(IView view)
        {
            view.ThrowIfNull("view");
            // A view already attached is skipped, so its handler is not added twice.
            if (!this.m_attachedViews.Contains(view))
            {
                this.AddHandler(view.ModelPropertyChanged);
                this.m_attachedViews.Add(view);
            }
        }

        /// <summary>
        /// 取消绑定视图。
        /// </summary>
        /// <param name="view">视图。</param>
        public void Detach(IView view)
        {
            view.ThrowIfNull("view");
            // The handler is removed before the membership check, so detaching a view that was
            // never attached still calls RemoveHandler.
            this.RemoveHandler(view.ModelPropertyChanged);
            if (this.m_attachedViews.Contains(view))
            {
                this.m_attachedViews.Remove(view);
            }
        }

        /// <summary>
        /// 刷新视图。
        /// </summary>
        public void Refresh()
        {
            // The base method is called directly, so Refresh notifies views even while Enabled is
            // false.
            base.firePropertyChangedEvent(m_modelArgs);
            // The template for new positions is refilled only when it was cleared and the current
            // model is a StructurePosition; the template is a clone, so later edits to the model
            // do not change it.
            if (StructureComponent.SpecificationForNewPosition == null && this.Model != null && typeof(StructurePosition).IsAssignableFrom(this.m_model.GetType()))
            {
                StructureComponent.SpecificationForNewPosition = (StructurePosition)((StructureElement)this.m_model).Clone();
            }
        }

        void IDelayLoadService.OnContainerLoadFinished(IServiceProvider container)
        {
            this.m_serviceProvider = container.ThrowIfNull("container");
            // The three commands receive the container here; before this call their Services
            // property has not been set by this controller.
            this.m_loadModelCommand.Services = container;
            this.m_saveModelCommand.Services = container;
            this.m_newModelCommand.Services = container;
        }

        /// <summary>
        /// 触发属性改变事件。
        /// </summary>
        /// <param name="args">属性事件参数。</param>
        protected void firePropertyChangedEvent(PropertyChangedEventArgs args)
        {
            // This method hides the base method, so calls made through this class are dropped
            // while Enabled is false.
            if (this.Enabled)
            {
                base.firePropertyChangedEvent(args);
            }
        }

        private void fireWorkPlaceChanged()
        {
            // The delegate is copied to a local first, so a handler removed between the null check
            // and the call cannot leave a null invocation.
            IWorkPlace.WorkPlaceChangedEventHandler workPlaceChanged = this.WorkPlaceChanged;
            if (workPlaceChanged != null)
            {
                workPlaceChanged(this, EventArgs.Empty);
            }
        }
        #endregion

        #region 字段/索引器
        /// <summary>
        /// This list only guards against attaching the same view twice; notification itself travels
        /// through PropertyChanged handlers.
        /// </summary>
        private readonly List<IView> m_attachedViews = new List<IView>();
        private IServiceProvider m_serviceProvider;
        private IModel m_model;
        private bool m_enabled;
        private string m_workPlace;
        private readonly AbstractServiceProviderCommand<string> m_loadModelCommand;
        private readonly AbstractServiceProviderCommand<string> m_saveModelCommand;
        private readonly AbstractServiceProviderCommand<object> m_newModelCommand;
        #endregion
    }

    /// <summary>
    /// 视图控制器工厂。
    /// </summary>
    public class ViewControllerFactory : IServiceFactory
    {
        /// <summary>
        /// 创建服务。
        /// </summary>
        /// <returns></returns>
        public IService CreateService()
        {
            // Each call creates a new controller, and its constructor replaces the static
            // new-position template with a fresh default position.
            return new ViewController();
        }
    }
}
