using SellaVia.Common.Resource;
using RalroTia.PartsList.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;

namespace RalroTia.PartsList.Pages
{
	/// <summary>
	/// Interaction logic for TreeViewPage.xaml
	/// </summary>
	public partial class TreeViewPage : UserControl
	{
		private TreeViewViewModel vm;
		private IServiceProvider m_container;

		/// <summary>
		/// Constructor of class TreeViewPages
		/// </summary>
		public TreeViewPage(object parameter)
		{
			InitializeComponent();
		}

		/// <summary>
		/// init method of the TreeViewPage
		/// </summary>
		public void init()
		{
			// vm is set only here, so the select buttons need init to run after DataContext is
			// assigned.
			vm = DataContext as TreeViewViewModel;
		}

		private void SelectAllButton_Click(object sender, RoutedEventArgs e)
		{
			vm.SelectAll();
		}

		private void SelectNoneButton_Click(object sender, RoutedEventArgs e)
		{
			vm.SelectNone();
		}
	}
}
