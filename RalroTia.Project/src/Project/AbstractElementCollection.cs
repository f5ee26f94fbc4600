using System;
using System.ComponentModel;
using SellaVia.Common;
using SellaVia.Data;
using SellaVia.Measurement;
using RalroTia.Contracts;
using RalroTia.Project.Commands;

namespace RalroTia.Project
{
    /// <summary>
    /// 元素集合的抽象基类。
    /// </summary>
    /// <typeparam name="T">元素类型。</typeparam>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public abstract class AbstractElementCollection<T> : System.Collections.ObjectModel.ObservableCollection<T>, IElementCollection<T>
    {
        /// <summary>
        /// 新建模型命令。
        /// </summary>
        /// <returns></returns>
        public abstract T AddNew();

        /// <summary>
        /// 插入模型命令。
        /// </summary>
        /// <returns></returns>
        public abstract T InsertNew(int index);
    }
}
