/*
 * Builds one generic host whose container holds the page service, the main window and each page
 * with its view model as singletons, so every page and view model is created once and reused on
 * later navigations. Application startup starts the host, which runs its hosted service. Exit
 * stops the host and only then disposes it.
 */
using Endpoint_Support_Tool.Services;
using Endpoint_Support_Tool.ViewModels;
using Endpoint_Support_Tool.Views.Pages;
using Endpoint_Support_Tool.Views.Windows;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using System.Windows;
using Wpf.Ui.Mvvm.Contracts;

namespace Endpoint_Support_Tool
{
	public partial class App
	{
		private static readonly IHost _host = Host
			.CreateDefaultBuilder()
			.ConfigureServices((context, services) =>
			{
				services.AddHostedService<ApplicationHostService>();
				services.AddSingleton<IPageService, PageService>();
				services.AddSingleton<INavigationWindow, MainWindow>();

				services.AddSingleton<DashboardPage>();
				services.AddSingleton<DashboardViewModel>();
				services.AddSingleton<UsersPage>();
				services.AddSingleton<UsersViewModel>();
				services.AddSingleton<SettingsPage>();
				services.AddSingleton<SettingsViewModel>();
			}).Build();

		private async void OnStartup(object sender, StartupEventArgs e)
		{
			await _host.StartAsync();
		}

		private async void OnExit(object sender, ExitEventArgs e)
		{
			await _host.StopAsync();

			_host.Dispose();
		}
	}
}
