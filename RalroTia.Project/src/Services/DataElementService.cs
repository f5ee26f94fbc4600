/*
 * Keeps one root data object for the project and puts new, copied and replaced structure elements
 * into it, mostly through the root's current component. Selection changes on the root are passed
 * to the view controller, and when the controller accepts the element, the calculation service may
 * be started. The service provider and calculation service are only available after
 * OnContainerLoadFinished runs, so the members that use them (selection handling, copying,
 * TrySetViewControllerModel) need the container load to finish first. Copies get a "name (n)"
 * suffix, where n is one more than the highest suffix already used among the current component's
 * positions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using System.Text.RegularExpressions;
using FentaVan.Extensions;
using SellaVia.Common;
using SellaVia.Data;
using RalroTia.Project;

namespace RalroTia.Services
{
    /// <summary>
    /// 数据元素服务。
    /// </summary>
    internal class DataElementService : IDataElementService, SellaVia.Services.IDataElementService, IDelayLoadService
    {
        /// <summary>
        /// 初始化 DataElementService 类的新实例。
        /// </summary>
        public DataElementService()
        {
            // The root is created once here and is readonly, so every caller of this instance
            // works on the same data tree for its whole lifetime.
            this.m_root = new RalroTiaData();
            // Both selection events are wired before any container exists, so a selection change
            // raised before OnContainerLoadFinished reaches DataSelectedElementChanged while
            // m_serviceProvider is still null.
            this.m_root.SelectedElementChanging += this.DataSelectedElementChanging;
            this.m_root.SelectedElementChanged += this.DataSelectedElementChanged;
        }

        #region 属性
        /// <summary>
        /// 获取服务名称。
        /// </summary>
        /// <remarks>服务名称是解决服务冲突的方法之一。所以应该使用唯一的名称。可以使用服务的展开名称（Namespace + Name）作为服务名称。</remarks>
        public string Name
        {
            // The name is the full runtime type name, so a derived type would report its own name.
            get { return this.GetType().FullName; }
        }

        /// <summary>
        /// 获取根元素。
        /// </summary>
        StructureData SellaVia.Services.IDataElementService.Root { get { return this.m_root; } }

        /// <summary>
        /// 获取根元素。
        /// </summary>
        internal RalroTiaData Root { get { return this.m_root; } }

        /// <summary>
        /// 获取根元素。
        /// </summary>
        StructureData IDataElementService.Root { get { return this.m_root; } }
        #endregion

        #region 方法
        /// <summary>
        /// 序列化。
        /// </summary>
        /// <param name="info">存储序列化对象所需要的全部数据。</param>
        /// <param name="context">“序列化流”的源和目的地。</param>
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
        }

        /// <summary>
        /// Root元素更换之前触发的事件。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void DataSelectedElementChanging(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Root元素更换完成后触发的事件。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void DataSelectedElementChanged(object sender, EventArgs e)
        {
            // The calculation is considered only when the controller really took the new
            // selection; a selected element that is not an IModel, or is null, returns false here
            // and stops the chain.
            if (this.TrySetViewControllerModel(this.Root.SelectedElement))
            {
                // No calculation starts while the root reports that a new position is being
                // created, or while the calculation service is disabled.
                if (this.m_calculationService.Enabled && !this.Root.IsCreatingNewPosition)
                {
                    this.m_calculationService.Start();
                }
            }
        }

        /// <summary>
        /// 当服务容器加载完成可以通过该方法获取服务并开始操作。
        /// </summary>
        /// <param name="container">服务容器。</param>
        public void OnContainerLoadFinished(IServiceProvider container)
        {
            // The provider is stored first because TrySetViewControllerModel and CopyDataElement
            // resolve the view controller from it on every call.
            this.m_serviceProvider = container.ThrowIfNull("container");
            // The calculation service is resolved once and cached, and DataSelectedElementChanged
            // reads it without a null check.
            this.m_calculationService = this.m_serviceProvider.GetService<ICalculationService>();
            // The root's Changed flag is cleared at the end of setup, so the tree starts out
            // counted as unchanged.
            this.Root.Changed = false;
        }

        /// <summary>
        /// 添加新元素。
        /// </summary>
        /// <param name="element">新元素。</param>
        /// <param name="doSelect">是否选中。</param>
        /// <exception cref="ArgumentNullException"><paramref name="element"/> 是 null。</exception>
        public void Add(IModel element, bool doSelect = true)
        {
            // The type is tested against StructurePosition before StructureComponent, so an
            // element matching both is added as a position; an element matching neither is ignored
            // without error.
            if (typeof(StructurePosition).IsAssignableFrom(element.ThrowIfNull("element").GetType()))
            {
                StructurePosition position = (StructurePosition)element;
                // The position is added to the current component with false as the second
                // argument; selection is left to OnAddNewElement, which receives doSelect.
                this.Root.CurrentComponent.AddPosition(position, false);
                this.Root.OnAddNewElement(position, doSelect);
            }
            else if (typeof(StructureComponent).IsAssignableFrom(element.GetType()))
            {
                // Components follow the same two steps as positions: add to the current component,
                // then let the root raise its add-new handling with the caller's doSelect.
                StructureComponent component = (StructureComponent)element;
                this.Root.CurrentComponent.AddComponent(component, false);
                this.Root.OnAddNewElement(component, doSelect);
            }
        }

        /// <summary>
        /// 添加新元素。
        /// </summary>
        /// <param name="element">新元素。</param>
        public void Add(StructureElement element)
        {
            // This overload always selects the new element.
            this.Add(element, true);
        }

        /// <summary>
        /// 添加新元素。
        /// </summary>
        /// <param name="element">新元素。</param>
        /// <param name="doSelect">是否选中元素。</param>
        public void Add(StructureElement element, bool doSelect)
        {
            // The root decides where the element goes and returns the element to use afterwards,
            // and that returned element is the one shown.
            StructureElement current = this.Root.AddElement(element, doSelect);
            // Without selection, the view controller keeps its current model.
            if (doSelect)
            {
                this.TrySetViewControllerModel(current);
            }
        }

        /// <summary>
        /// 复制数据元素。
        /// </summary>
        public void CopyDataElement()
        {
            // The copy source is the view controller's current model, not the root's selection; if
            // that model is not a StructureElement, the cast gives null and Clone throws.
            StructureElement selectedElement = this.m_serviceProvider.GetService<IViewController>().Model as StructureElement;
            StructureElement copyElement = (StructureElement)selectedElement.Clone();
            // Without a current component, the clone keeps the source's text unchanged.
            if (this.Root.CurrentComponent != null)
            {
                // Every "(digits)" group is removed and the result trimmed, so "Beam (2)" becomes
                // the base name "Beam".
                string name = Regex.Replace(selectedElement.Text, @"(\((?<num>\d*)\))?", string.Empty).Trim();
                // GetMaxCopyNumber returns -1 when no position matches, 0 when only the bare name
                // exists, or the highest suffix found.
                int copyNumber = this.GetMaxCopyNumber(name);
                copyNumber++;
                // After the increment, the value is 0 only when no position matched; then the
                // clone keeps its text. For example, with "Beam" and "Beam (2)" present, the
                // maximum 2 becomes 3.
                if (copyNumber > 0)
                {
                    copyElement.Text = string.Format("{0} ({1})", name, copyNumber);
                }
            }

            // The copy goes through the selecting overload, so it is added to the root and handed
            // to the view controller.
            this.Add(copyElement);
        }

        /// <summary>
        /// 判断是否包含了元素。
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public bool Constains(DataElement element)
        {
            // Containment is decided by text match in the current component, not by reference.
            return this.GetCurrentComponentElement(element) != null;
        }

        /// <summary>
        /// 返回当前Component元素中包含该元素则返回该元素。
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public StructureElement GetCurrentComponentElement(DataElement element)
        {
            if (element != null)
            {
                // The lookup uses only the element's Text, so a different element with the same
                // text counts as contained.
                return this.Root.CurrentComponentContains(element.Text);
            }

            // A null element is never treated as contained.
            return null;
        }

        /// <summary>
        /// 替换当前元素。
        /// </summary>
        /// <param name="oldElement"></param>
        /// <param name="newElement"></param>
        public void ReplaceDataElement(StructureElement oldElement, StructureElement newElement)
        {
            this.Root.ReplaceElement(oldElement, newElement, true);
        }

        /// <summary>
        /// 尝试设置视图模型。
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected bool TrySetViewControllerModel(DataElement element)
        {
            // A null element fails this type test, so nothing is pushed to the controller.
            if (element is IModel)
            {
                IController controller = this.m_serviceProvider.GetService<IViewController>();
                controller.Model = (IModel)element;
                // Success means the controller ends up holding this same element; a controller
                // that refuses or replaces the value gives false.
                return controller.Model == element;
            }

            return false;
        }

        /// <summary>
        /// 获取最大后缀名情况
        /// </summary>
        /// <param name="text">元素名称。</param>
        private int GetMaxCopyNumber(string text)
        {
            // The name is escaped character by character, so metacharacters match literally in the
            // pattern below; for example, "A.1" becomes "A\.1".
            string textConvertValue = string.Empty;
            foreach (char ch in text)
            {
                if (this.m_RegExMetaChar.Contains(ch))
                {
                    textConvertValue += @"\";
                }

                textConvertValue += ch.ToString();
            }

            text = textConvertValue;
            // The pattern is anchored only at the end: the name, optional spaces, an optional
            // "(digits)" group, then optional trailing spaces. A text that merely ends with the
            // name also matches.
            string pattern = string.Format(@"{0} *(\((?<num>\d*)\))? *\z", text);
            // -1 stands for no match at all, and that value makes CopyDataElement leave the name
            // unchanged.
            int max = -1;
            // Only items of type Position in the current component's list are scanned; other
            // element kinds never affect the number.
            var candidates = this.Root.CurrentComponent.List.OfType<Position>()
                           .Where(item =>
                           {
                               Match match = Regex.Match(item.Text, pattern);
                               if (match.Success)
                               {
                                   // Any match raises the maximum to at least 0, because the bare
                                   // name counts as an existing copy; an empty "()" group fails
                                   // int parsing and stays at 0.
                                   max = Math.Max(max, 0);
                                   int num = 0;
                                   if (int.TryParse(match.Groups["num"].Value, out num))
                                   {
                                       max = Math.Max(max, num);
                                   }
                               }

                               return match.Success;
                           });

            // The Where filter is lazy, and this Count is what runs the lambda that updates max;
            // without an enumeration here, -1 would always be returned.
            int count = candidates.Count();
            return max;
        }
        #endregion

        #region 字段/索引器
        private readonly RalroTiaData m_root;
        private IServiceProvider m_serviceProvider;
        private ICalculationService m_calculationService;
        /// <summary>
        /// These characters are the ones escaped before a name is placed into the regular
        /// expression pattern.
        /// </summary>
        private List<char> m_RegExMetaChar = new List<char>()
                                {
                                    '[', ']',
                                    '(', ')',
                                    '{', '}',
                                    '|', '?',
                                    '+', '-',
                                    '*', '^',
                                    '$', '\\',
                                    '.'
                                };
        #endregion
    }

	/// <summary>
	/// 数据元素服务工厂。
	/// </summary>
	/// <remarks>用于在容器中创建新的数据元素服务类型实例。</remarks>
	public class DataElementServiceFactory : IServiceFactory
	{
		#region IServiceFactory 成员

		/// <summary>
		/// 创建服务。
		/// </summary>
		/// <returns></returns>
		public IService CreateService()
		{
			// Each call builds a separate service with its own root data object.
			return new DataElementService();
		}
		#endregion
	}
}
