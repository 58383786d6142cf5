/*
 * Shows pages in RootFrame by asking the page service for the instance registered for a page type.
 * Each navigation button carries its target page type in its Tag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Wpf.Ui.Mvvm.Contracts;

namespace Endpoint_Support_Tool.Views.Windows
{
	public partial class MainWindow : Window, INavigationWindow
	{
		private readonly IPageService _pageService;

		public MainWindow(IPageService pageService)
		{
			_pageService = pageService;

			InitializeComponent();
		}

		public void ShowWindow()
		{
			Show();
		}

		public bool Navigate(Type pageType)
		{
			return RootFrame.Navigate(_pageService.GetPage(pageType));
		}

		private void OnNavigateClick(object sender, RoutedEventArgs e)
		{
			Navigate((Type)((Button)sender).Tag);
		}
	}
}
