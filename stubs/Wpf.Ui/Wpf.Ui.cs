// Stand-in for the WPF-UI package, which the registry here does not serve: only the members the program uses.
using System;
using System.Windows;
using System.Windows.Media;

namespace Wpf.Ui.Common.Interfaces
{
	public interface INavigationAware
	{
		void OnNavigatedTo();

		void OnNavigatedFrom();
	}
}

namespace Wpf.Ui.Mvvm.Contracts
{
	public interface INavigationWindow
	{
		void ShowWindow();

		bool Navigate(Type pageType);
	}

	public interface IPageService
	{
		T GetPage<T>() where T : class;

		FrameworkElement GetPage(Type pageType);
	}
}

namespace Wpf.Ui.Appearance
{
	public enum ThemeType
	{
		Light,
		Dark
	}

	public static class Theme
	{
		private static ThemeType _appTheme = ThemeType.Light;

		public static ThemeType GetAppTheme()
		{
			return _appTheme;
		}

		// Windows and pages take these brushes as DynamicResource, so setting them recolours the running program.
		public static void Apply(ThemeType themeType)
		{
			_appTheme = themeType;
			bool dark = themeType == ThemeType.Dark;
			Application.Current.Resources["ApplicationBackgroundBrush"] = dark ? Brushes.Black : Brushes.White;
			Application.Current.Resources["TextFillColorPrimaryBrush"] = dark ? Brushes.White : Brushes.Black;
		}
	}
}
