/*
 * Starts from the theme already in use and applies a new theme as soon as the bound CurrentTheme
 * changes.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Wpf.Ui.Appearance;

namespace Endpoint_Support_Tool.ViewModels
{
	public partial class SettingsViewModel : ObservableObject
	{
		[ObservableProperty]
		private ThemeType _currentTheme = Theme.GetAppTheme();

		partial void OnCurrentThemeChanged(ThemeType value)
		{
			Theme.Apply(value);
		}
	}
}
