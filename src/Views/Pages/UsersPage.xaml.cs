/*
 * Gives the users page its view model as data context before loading XAML.
 */
using Endpoint_Support_Tool.ViewModels;
using System.Windows.Controls;

namespace Endpoint_Support_Tool.Views.Pages
{
	public partial class UsersPage : Page
	{
		public UsersPage(UsersViewModel viewModel)
		{
			DataContext = viewModel;

			InitializeComponent();
		}
	}
}
