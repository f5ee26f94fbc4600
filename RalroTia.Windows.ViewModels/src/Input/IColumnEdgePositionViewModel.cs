using RalroTia.Contracts;
using FentaVan.Windows.ViewModels;

namespace RalroTia.Windows.ViewModels.Input {
	/// <summary>
	/// 锚边距输入
	/// </summary>
	public interface IColumnEdgePositionViewModel : IControlViewModel, System.IDisposable {
		/// <summary>
		/// 位置
		/// </summary>
		EColumnLocation Location { get; set; }
		
		/// <summary>
		/// 形状
		/// </summary>
		EColumnShape Shape { get; set; }

		/// <summary>
		/// 边距
		/// </summary>
		EColumnEdge EdgePosition { get; set; }
		
		
	}
}
