/*
 * Holds the dashboard's selected computer, script, package and options. Each button command makes
 * one call to a helper and appends the text it returns to a growing output log. All entries pass
 * through AddOutput, so each one carries a timestamp and the computer it was for.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Endpoint_Support_Tool.Helpers;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Endpoint_Support_Tool.ViewModels
{
	public partial class DashboardViewModel : ObservableObject
	{
		/// <summary>
		/// Filled once, when the view model is built; a null result becomes an empty list.
		/// </summary>
		public List<string> Computers { get; } = ADHelper.GetADComputers() ?? new List<string>();

		[ObservableProperty]
		private string _selectedComputer;

		[ObservableProperty]
		private string _script = string.Empty;

		[ObservableProperty]
		private string _package = string.Empty;

		[ObservableProperty]
		private string _options = string.Empty;

		[ObservableProperty]
		private string _output = string.Empty;

		/// <summary>
		/// The toolkit names the generated command RemoteShellCommand, dropping the On prefix.
		/// </summary>
		[RelayCommand]
		private void OnRemoteShell()
		{
			AddOutput("Remote shell started: " + Launcher.RemoteShell(SelectedComputer));
		}

		[RelayCommand]
		private async Task OnFileServices()
		{
			AddOutput(await ADHelper.FileServicesOnline(SelectedComputer) ? "File sharing answers" : "File sharing does not answer");
		}

		[RelayCommand]
		private void OnRunOnComputer()
		{
			AddOutput(PowerShellHandler.RemoteCommand(SelectedComputer, Script));
		}

		[RelayCommand]
		private void OnRunHere()
		{
			AddOutput(PowerShellHandler.Command(Script));
		}

		[RelayCommand]
		private void OnInstall()
		{
			AddOutput(MSIInstaller.LocalInstaller(SelectedComputer, Package, Options));
		}

		private void AddOutput(string text)
		{
			Output += ADHelper.GetDateTime() + " " + SelectedComputer + ": " + text + Environment.NewLine;
		}
	}
}
