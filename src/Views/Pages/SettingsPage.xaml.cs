/*
 * Sets the settings view model as data context before the XAML is loaded.
 */
using Endpoint_Support_Tool.ViewModels;
using System.Windows.Controls;

namespace Endpoint_Support_Tool.Views.Pages
{
	public partial class SettingsPage : Page
	{
		public SettingsPage(SettingsViewModel viewModel)
		{
			DataContext = viewModel;

			InitializeComponent();
		}
	}
}
