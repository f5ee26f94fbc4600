/*
 * Serves values to the rest of the application: national annex parameters, a file name, position
 * values and an operand provider, each raising PropertyChanged when its value actually changes.
 * When the container finishes loading, it links the root data's two annex parameter objects to
 * this service's properties with two-way bindings. It finds or registers a shared position
 * provider in a local child container, and builds the design code change controller and the
 * position values provider on that one provider. The concrete DataElementService and the view
 * controller must be resolvable from the container at that point.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using FentaVan.Bindings;
using FentaVan.Bindings.Storage;
using FentaVan.Extensions;
using SellaVia.Common;
using RalroTia.Contracts;
using RalroTia.Project;

namespace RalroTia.Services
{
    /// <summary>
    /// 数值提供服务。
    /// </summary>
    internal class ValueProviderService : AbstractNotifyPropertyChanged, IValueProviderService, IService, IDelayLoadService
    {
        #region 静态字段
        /// <summary>
        /// Each property's event arguments are built once per type and reused on every
        /// notification, so setters allocate nothing.
        /// </summary>
        private static readonly PropertyChangedEventArgs m_positionValuesArgs = EventExtensions.CreatePropertyChangedArgs<ValueProviderService>(o => o.PositionValues);
        private static readonly PropertyChangedEventArgs m_operandProviderArgs = EventExtensions.CreatePropertyChangedArgs<ValueProviderService>(o => o.OperandProvider);
        private static readonly PropertyChangedEventArgs m_nationalAnnexParametersEC2Args = EventExtensions.CreatePropertyChangedArgs<ValueProviderService>(o => o.NationalAnnexParametersEc2);
        private static readonly PropertyChangedEventArgs m_nationalAnnexParametersAs3600Args = EventExtensions.CreatePropertyChangedArgs<ValueProviderService>(o => o.NationalAnnexParametersAs3600);
        private static readonly PropertyChangedEventArgs m_fileNameArgs = EventExtensions.CreatePropertyChangedArgs<ValueProviderService>(o => o.FileName);
        #endregion

        #region 构造函数
        /// <summary>
        /// 初始化 ValueProviderService 类的新实例。
        /// </summary>
        public ValueProviderService()
        {
            this.m_bindings = new BindingCollection();
        }
        #endregion

        #region 属性
        /// <summary>
        /// 获取该系统服务的名称。
        /// </summary>
        public string Name
        {
            get { return this.GetType().FullName; }
        }

        /// <summary>
        /// The interface exposes the internal concrete provider through its contract type; the
        /// value is the same object, not a copy.
        /// </summary>
        IPositionValuesProvider IValueProviderService.PositionValues
        {
            get { return this.PositionValues; }
        }

        IOperandProvider IValueProviderService.OperandProvider
        {
            get { return this.OperandProvider; }
        }

        /// <summary>
        /// 获取或设置欧规的国家附录参数。
        /// </summary>
        public INationalAnnexParametersEC2 NationalAnnexParametersEc2
        {
            get { return this.m_nationalAnnexParametersEC2; }
            set
            {
                // The comparison is by reference, so assigning an equal but distinct object still
                // raises a notification, while assigning the same object does not.
                if (this.m_nationalAnnexParametersEC2 != value)
                {
                    this.m_nationalAnnexParametersEC2 = value;
                    this.firePropertyChangedEvent(m_nationalAnnexParametersEC2Args);
                }
            }
        }

        /// <summary>
        /// 获取或设置澳规的国家附录参数。
        /// </summary>
        public INationalAnnexParametersAs3600 NationalAnnexParametersAs3600
        {
            get { return this.m_nationalAnnexParametersAs3600; }
            set
            {
                if (this.m_nationalAnnexParametersAs3600 != value)
                {
                    this.m_nationalAnnexParametersAs3600 = value;
                    this.firePropertyChangedEvent(m_nationalAnnexParametersAs3600Args);
                }
            }
        }

        /// <summary>
        /// 获取或设置文件名。
        /// </summary>
        public string FileName
        {
            get { return this.m_fileName; }
            set
            {
                // string.Equals here is ordinal and case-sensitive, so changing only the letter
                // case counts as a change, and null compared with null does not.
                if (!string.Equals(this.m_fileName, value))
                {
                    this.m_fileName = value;
                    this.firePropertyChangedEvent(m_fileNameArgs);
                }
            }
        }

        /// <summary>
        /// 获取或设置设计代码变更控制器。
        /// </summary>
        internal DesignCodeChangeController DesignCodeChangeController { get; set; }

        /// <summary>
        /// 获取或设置位置数据。
        /// </summary>
        internal PositionValuesProvider PositionValues
        {
            get { return this.m_positionValues; }
            set
            {
                if (this.m_positionValues != value)
                {
                    this.m_positionValues = value;
                    this.firePropertyChangedEvent(m_positionValuesArgs);
                }
            }
        }

        /// <summary>
        /// 获取或设置公式操作器。
        /// </summary>
        internal OperandProvider OperandProvider
        {
            get { return this.m_operandProvider; }
            set
            {
                if (this.m_operandProvider != value)
                {
                    this.m_operandProvider = value;
                    this.firePropertyChangedEvent(m_operandProviderArgs);
                }
            }
        }
        #endregion

        #region 方法
        void IDelayLoadService.OnContainerLoadFinished(IServiceProvider container)
        {
            // The geometry service is only passed on to the PositionValuesProvider below; a
            // missing registration reaches it as null.
            IGeometryService geometry = container.GetService<IGeometryService>();
            container.ThrowIfNull("container");
            // Existing bindings are cleared first, so a repeated load does not leave two sets of
            // bindings on the same properties.
            this.m_bindings.Clear();
            // The child container falls back to the given container for lookups; services added to
            // it stay local to this service.
            this.m_serviceContainer = new ServiceContainer(container);
            IViewController viewController = this.m_serviceContainer.GetService<IViewController>();
            // The data element service is looked up by its concrete type, and the binding lambdas
            // read dataElementService.Root each time they are evaluated, so it must resolve here.
            DataElementService dataElementService = this.m_serviceContainer.GetService<DataElementService>();
            // Each two-way binding links a root data property with this service's property of the
            // same name; ForceTargetUpdate is called as soon as each binding is created.
            this.m_bindings.AddTwoWay<INationalAnnexParametersEC2>(() => dataElementService.Root.NationalAnnexParametersEc2,
                                                                   () => this.NationalAnnexParametersEc2).ForceTargetUpdate();
            this.m_bindings.AddTwoWay<INationalAnnexParametersAs3600>(() => dataElementService.Root.NationalAnnexParametersAs3600,
                                                                    () => this.NationalAnnexParametersAs3600).ForceTargetUpdate();
            // An existing PositionProvider is reused; otherwise one is built on the view
            // controller and registered locally, so later lookups through this container get the
            // same instance.
            PositionProvider positionProvider = this.m_serviceContainer.GetService<PositionProvider>();
            if (positionProvider == null)
            {
                positionProvider = new PositionProvider(viewController);
                this.m_serviceContainer.AddService(positionProvider);
            }

            // The change controller and the values provider are given the same position provider
            // instance.
            this.DesignCodeChangeController = new DesignCodeChangeController(positionProvider);
            // These two are set through their properties, so PositionChanged-style listeners on
            // PositionValues and OperandProvider are notified whenever a load installs new
            // objects.
            this.PositionValues = new PositionValuesProvider(positionProvider, geometry);
            this.OperandProvider = new OperandProvider();
        }
        #endregion

        #region 字段/索引器
        /// <summary>
        /// The child container is null until the container load runs.
        /// </summary>
        private ServiceContainer m_serviceContainer;
        private readonly BindingCollection m_bindings;
        private PositionValuesProvider m_positionValues;
        private OperandProvider m_operandProvider;
        private INationalAnnexParametersEC2 m_nationalAnnexParametersEC2;
        private INationalAnnexParametersAs3600 m_nationalAnnexParametersAs3600;
        private string m_fileName;
        #endregion
    }

    /// <summary>
    /// 数值提供服务工厂。
    /// </summary>
    public class ValueProviderServiceFactory : IServiceFactory
    {
        /// <summary>
        /// 创建服务。
        /// </summary>
        /// <returns></returns>
        public IService CreateService()
        {
            return new ValueProviderService();
        }
    }
}
