/*
 * Keeps a list of binding nodes for each property name, and refreshes the targets of every node
 * registered under a property when that property changes. Setting ViewController detaches this
 * object from the old controller before attaching it to the new one.
 */
using System.Collections.Generic;
using System.ComponentModel;
using FentaVan.Bindings;
using FentaVan.Extensions;
using SellaVia.Common;

namespace RalroTia.Windows.ViewModels.Binding {
	/// <summary>
	///     Control.Contents 绑定触发器
	/// </summary>
	internal sealed class ViewControllerBindingTriggers : Dictionary<string, List<IBindingNode>>, IView {
		private IViewController m_viewController;

		/// <summary>
		///     控制器
		/// </summary>
		public IViewController ViewController {
			get => m_viewController;
			set {
				// Assigning the current controller again does nothing, so it is never detached and
				// reattached.
				if( m_viewController != value ) {
					if( m_viewController != null ) {
						m_viewController.Detach( this );
					}

					m_viewController = value;
					if( m_viewController != null ) {
						m_viewController.Attach( this );
					}
				}
			}
		}

		/// <summary>
		///     Binding 触发器
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void ModelPropertyChanged( object sender, PropertyChangedEventArgs e ) {
			// Change notices for names with no registered nodes are ignored.
			if( ContainsKey( e.PropertyName ) ) { this[e.PropertyName].ForEach( n => n.ForceTargetUpdate() ); }
		}

		/// <summary>
		///     添加一个绑定节点
		/// </summary>
		/// <param name="propertyName"></param>
		/// <param name="node"></param>
		public void Add( string propertyName, IBindingNode node ) {
			// A null node throws before any list is created for the name.
			node.ThrowIfNull( nameof(node) );

			// The list is created when the first node for a name arrives; for example, two Add
			// calls with "Width" leave one entry holding two nodes.
			if( ! ContainsKey( propertyName ) ) { Add( propertyName, new List<IBindingNode>() ); }

			this[propertyName].Add( node );
		}
	}
}
