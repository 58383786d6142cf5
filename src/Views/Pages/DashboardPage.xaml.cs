/*
 * Sets the view model as data context before InitializeComponent, so the XAML bindings find it
 * already set.
 */
using Endpoint_Support_Tool.ViewModels;
using System.Windows.Controls;

namespace Endpoint_Support_Tool.Views.Pages
{
	public partial class DashboardPage : Page
	{
		public DashboardPage(DashboardViewModel viewModel)
		{
			DataContext = viewModel;

			InitializeComponent();
		}
	}
}
