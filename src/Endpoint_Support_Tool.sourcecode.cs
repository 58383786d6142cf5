/*
 * Holds the WPF shell's view model, hosting and page services, and helper classes for an endpoint
 * support tool. On start, ApplicationHostService asks the service provider for the navigation
 * window, shows it and goes to DashboardPage; PageService resolves pages from the same provider.
 * ADHelper reads user and computer names from the joined domain over LDAP and builds generated
 * names when the machine is not in a domain. The other helpers probe port 445, open remote
 * PowerShell consoles, install MSI packages through WMI's Win32_Product and run scripts on one
 * shared PowerShell instance.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Endpoint_Support_Tool.Helpers;
using Endpoint_Support_Tool.ViewModels;
using Endpoint_Support_Tool.Views.Pages;
using Endpoint_Support_Tool.Views.Windows;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Primitives;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;
using System.Globalization;
using System.Linq;
using System.Management;
using System.Management.Automation;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using Wpf.Ui.Common.Interfaces;
using Wpf.Ui.Mvvm.Contracts;
namespace Endpoint_Support_Tool.ViewModels
{
	public partial class UsersViewModel : ObservableObject, INavigationAware
	{
		/// <summary>
		/// Filled once, when the view model is built, by a synchronous directory query. GetADUsers
		/// returns null when it throws, so the fallback keeps bindings on an empty list rather than
		/// null.
		/// </summary>
		public List<string> Users { get; } = ADHelper.GetADUsers() ?? new List<string>();

		/// <summary>
		/// The toolkit's source generator turns this field into a Counter property that raises
		/// PropertyChanged on change.
		/// </summary>
		[ObservableProperty]
		private int _counter = 0;

		/// <summary>
		/// The generator exposes this as CounterIncrementCommand, dropping the "On" prefix from the
		/// method name.
		/// </summary>
		[RelayCommand]
		private void OnCounterIncrement()
		{
			Counter++;
		}

		public void OnNavigatedTo() { }
		public void OnNavigatedFrom() { }
	}
}
namespace Endpoint_Support_Tool.Services
{
	/// <summary>
	/// Runs as a hosted service, so the host calls StartAsync at startup and the main window
	/// appears then.
	/// </summary>
	public class ApplicationHostService : IHostedService
	{
		private readonly IServiceProvider _serviceProvider;
		private INavigationWindow _navigationWindow;

		public ApplicationHostService(IServiceProvider serviceProvider)
		{
			_serviceProvider = serviceProvider;
		}

		public async Task StartAsync(CancellationToken cancellationToken)
		{
			await HandleActivationAsync();
		}

		public async Task StopAsync(CancellationToken cancellationToken)
		{
			await Task.CompletedTask;
		}

		private async Task HandleActivationAsync()
		{
			await Task.CompletedTask;

			// Opens a window only when no MainWindow is open yet, so a second activation does not
			// create a duplicate.
			if (!Application.Current.Windows.OfType<MainWindow>().Any())
			{
				// If INavigationWindow is not registered, GetService gives null and the ShowWindow
				// call below throws NullReferenceException.
				_navigationWindow = (_serviceProvider.GetService(typeof(INavigationWindow)) as INavigationWindow)!;
				_navigationWindow!.ShowWindow();

				_navigationWindow.Navigate(typeof(DashboardPage));
			}

			await Task.CompletedTask;
		}
	}
}
namespace Endpoint_Support_Tool.Services
{
	/// <summary>
	/// Pages come from the DI container, so each page's lifetime (singleton or transient) follows
	/// its registration there.
	/// </summary>
	public class PageService : IPageService
	{
		private readonly IServiceProvider _serviceProvider;

		public PageService(IServiceProvider serviceProvider)
		{
			_serviceProvider = serviceProvider;
		}

		public T GetPage<T>() where T : class
		{
			// Rejects any type that is not a FrameworkElement before it reaches the container. A
			// registered type that is not registered as a page still resolves to null rather than
			// throwing.
			if (!typeof(FrameworkElement).IsAssignableFrom(typeof(T)))
				throw new InvalidOperationException("The page should be a WPF control.");

			return (T)_serviceProvider.GetService(typeof(T))!;
		}

		public FrameworkElement GetPage(Type pageType)
		{
			if (!typeof(FrameworkElement).IsAssignableFrom(pageType))
				throw new InvalidOperationException("The page should be a WPF control.");

			// The "as" cast gives null both for an unregistered type and for a registered object
			// that is not a FrameworkElement.
			return (_serviceProvider.GetService(pageType) as FrameworkElement)!;
		}
	}
}
namespace Endpoint_Support_Tool.Models
{
	public class AppConfig
	{
		public string ConfigurationsFolder { get; set; }

		public string AppPropertiesFileName { get; set; }
	}

	public struct DataColor
	{
		public System.Windows.Media.Brush Color { get; set; }
	}
}
namespace Endpoint_Support_Tool.Helpers
{
    internal class ADHelper
    {
        /// <summary>
        /// Domain.GetComputerDomain throws when the computer is not joined to a domain, so any
        /// exception counts as "not in a domain".
        /// </summary>
        public static bool IsInDomain()
        {
			try
			{
                Domain.GetComputerDomain();
                return true;
            }
            catch
			{
				return false;
			}
		}

		public static DirectoryEntry ADConnection()
		{
			try
			{
				var Domain = IPGlobalProperties.GetIPGlobalProperties().DomainName;
				string[] DomainParts = Domain.Split('.');
				DirectoryEntry dirEntry = new DirectoryEntry(Domain);
				dirEntry.Path = "LDAP://DC=" + string.Join(",DC=", DomainParts);

				dirEntry.AuthenticationType = AuthenticationTypes.Secure;

				return dirEntry;
			}
			catch (Exception ex)
			{
				// Callers get null on any failure, so they must expect a null entry.
				return (null);
			}
		}

        public static List<string> GetADComputers()
        {
            try
            {
                if (IsInDomain())
				{
                    using DirectoryEntry dirEntry = ADConnection();

                    using DirectorySearcher ADSearch = new DirectorySearcher(dirEntry, "(&(objectCategory=computer))");
                    // Only "cn" is loaded, which keeps each result small. Entries without a cn are
                    // skipped below.
                    ADSearch.PropertiesToLoad.Add("cn");
                    using SearchResultCollection AllComputerObj = ADSearch.FindAll();

                    List<string> ComputerList = new List<string>();

                    foreach (SearchResult ADComputer in AllComputerObj)
                    {
                        if (ADComputer.Properties["cn"].Count > 0)
                        {
                            ComputerList.Add(ADComputer.Properties["cn"][0].ToString());
                        }
                    }
                    ComputerList.Sort();
                    return ComputerList;
                }

                List<string> DummyComputerList = new List<string>();

                // Builds 400 names, "DummyDesktop-100" through "DummyDesktop-499". Every suffix
                // has three digits, so the string sort keeps numeric order.
                for (int ind = 100; ind < 500; ind++)
                {
                    DummyComputerList.Add("DummyDesktop-" + ind.ToString());
                }

                DummyComputerList.Sort();
                return DummyComputerList;

            }
            catch
            {
                // Any LDAP or connection error gives null instead of a partial list.
                return null;
            }
        }
        public static List<string> GetADUsers()
        {
            try
            {
                if (IsInDomain())
				{
                    using DirectoryEntry dirEntry = ADConnection();

                    using DirectorySearcher ADSearch = new DirectorySearcher(dirEntry, "(&(objectCategory=person)(objectClass=user)(!userAccountControl:1.2.840.113556.1.4.803:=2))");
                    ADSearch.PropertiesToLoad.Add("samAccountName");
                    using SearchResultCollection AllUserObj = ADSearch.FindAll();

                    List<string> UserList = new List<string>();

                    foreach (SearchResult ADUser in AllUserObj)
                    {
                        if (ADUser.Properties["samAccountName"].Count > 0)
                        {
                            UserList.Add(ADUser.Properties["samAccountName"][0].ToString());
                        }
                    }
                    UserList.Sort();

                    return UserList;
                }

                List<string> DummyUsersList = new List<string>();

                // Same scheme as the computer list: "Dummy_User100" to "Dummy_User499", 400 names
                // in numeric order.
                for (int ind = 100; ind < 500; ind++)
                {
                    DummyUsersList.Add("Dummy_User" + ind.ToString());
                }

                DummyUsersList.Sort();
                return DummyUsersList;

            }
            catch
            {
                return null;
            }
        }

		public static string GetDateTime()
		{
			// "/" is replaced by the current culture's date separator; the time has hours, minutes,
			// seconds and milliseconds.
			return DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss.fff");
		}

		/// <summary>
		/// Port 445 is SMB. A completed TCP connect means file sharing answers on that host, and a
		/// DNS, refused or timed-out connect returns false.
		/// </summary>
		public static async Task<bool> FileServicesOnline(string Computer)
		{
            using TcpClient tcpClient = new TcpClient();

            try
            {
                await tcpClient.ConnectAsync(Computer, 445);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }


    }
	/// <summary>
	/// Binds theme radio buttons to a ThemeType property. The converter parameter names the enum
	/// member that the button stands for.
	/// </summary>
	internal class EnumToBooleanConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			string parameterString = parameter as string;
			if (parameterString == null)
				throw new ArgumentException("ExceptionEnumToBooleanConverterParameterMustBeAnEnumName");

			// Enum.IsDefined also throws when the value is of a different enum type, so only
			// ThemeType values reach the comparison.
			if (!Enum.IsDefined(typeof(Wpf.Ui.Appearance.ThemeType), value))
				throw new ArgumentException("ExceptionEnumToBooleanConverterValueMustBeAnEnum");

			// For example, with parameter "Dark" and current theme ThemeType.Dark, Parse gives
			// Dark and Equals returns true, so that button is checked. A name that does not parse
			// makes Enum.Parse throw.
			object paramvalue = Enum.Parse(typeof(Wpf.Ui.Appearance.ThemeType), parameterString);
			return paramvalue.Equals(value);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			string parameterString = parameter as string;
			if (parameterString == null)
				throw new ArgumentException("ExceptionEnumToBooleanConverterParameterMustBeAnEnumName");
			// An unchecked button changes nothing; a checked one returns the ThemeType named by the
			// parameter.
			if (value is false)
				return Binding.DoNothing;
			return Enum.Parse(typeof(Wpf.Ui.Appearance.ThemeType), parameterString);
		}
	}
}
namespace Endpoint_Support_Tool.Helpers
{
	internal class Launcher
	{
		/// <summary>
		/// Opens a visible PowerShell console running an interactive session to the computer. It
		/// returns true once Start succeeds; failures to start throw out of the method instead.
		/// </summary>
		public static bool RemoteShell(string ComputerName)
		{
			var ShellProcess = new Process();

			ShellProcess.StartInfo.FileName = "Powershell.exe";
			// Doubling single quotes keeps the computer name a single literal for
			// Enter-PSSession. -NoExit keeps the console open after the session command runs.
			ShellProcess.StartInfo.Arguments = string.Format(@"-NoExit Enter-PSSession -ComputerName '{0}'", (ComputerName ?? string.Empty).Replace("'", "''"));
			ShellProcess.Start();
			return true;
		}
	}
	internal class MSIInstaller
	{
        /// <summary>
        /// Runs Win32_Product.Install on the target through WMI. The package path is a local path
        /// on that computer, so the MSI must already be in its DeploymentCache folder.
        /// </summary>
        public static string LocalMSI(string Computer, string Package, string Arguments)
        {
            try
            {
                string PackageLocation = @"C:\Users\Public\Documents\DeploymentCache\" + Package;
                ConnectionOptions Conn = new ConnectionOptions();



                ManagementScope Scope = new ManagementScope("\\\\" + Computer + "\\root\\cimv2", Conn);
                // The query returns the Win32_Product class itself, whose static Install method
                // installs the package.
                string Query = "SELECT * FROM meta_class WHERE __CLASS='Win32_Product'";
                ObjectQuery MSIObjQry = new ObjectQuery(Query);
                ManagementObjectSearcher Search = new ManagementObjectSearcher(Scope, MSIObjQry);
                ManagementObjectCollection Collection = Search.Get();
                string Result = "FAILED";

                // The meta_class query yields at most the single class object. If it yields
                // nothing, Result stays "FAILED". The Install return value 0 maps to "Success" and
                // any other code to "FAILED".
                foreach (ManagementObject MSIObj in Collection)
                {
                    Result = MSIObj.InvokeMethod("Install", new object[] { PackageLocation, Arguments }).ToString() == "0" ? "Success" : "FAILED";
                }

                return Result;
            }
            catch
            {
                // Connection, access and invocation errors all collapse into the same "FAILED"
                // text as a nonzero return code.
                return "FAILED";
            }
        }

        /// <summary>
        /// Differs from LocalMSI by filling named Install parameters and by giving the package as a
        /// UNC path through the target's C$ administrative share. It turns the Windows Installer
        /// return code into a readable message.
        /// </summary>
        public static string LocalInstaller(string machine, string msi, string commandline)
		{
			try
			{
				// Connect to the remote machine
				ManagementScope objScope = new ManagementScope(@"\\" + machine + @"\root\cimv2");
				// Connecting explicitly here makes unreachable hosts or access errors surface as
				// exceptions before any parameters are built.
				objScope.Connect();

				// Get the Win32_Product management class
				ManagementPath objPath = new ManagementPath("Win32_Product");
				ManagementClass objProductClass = new ManagementClass(objScope, objPath, null);

				// Get an input parameters object for this method
				ManagementBaseObject objInParams = objProductClass.GetMethodParameters("Install");

				// Fill the input parameters
				objInParams["AllUsers"] = true;
				// "Options" takes the property string passed to msiexec, such as
				// "REBOOT=ReallySuppress".
				objInParams["Options"] = commandline;
				string packageLocation = @"\\" + machine + @"\C$\Users\Public\Documents\DeploymentCache\" + msi;

				objInParams["PackageLocation"] = packageLocation;

				// Execute the method
				ManagementBaseObject objOutParams = objProductClass.InvokeMethod("Install", objInParams, null);

				// ReturnValue is the Windows Installer error code as a number; its text form
				// drives the switch below.
				string stringReturn = objOutParams["ReturnValue"].ToString();

				string UserMessage = null;

				// Codes 2 and 3 are missing file and path, and 1619 and 1620 are packages that
				// could not be opened or are not valid. Other codes fall to default, which reports
				// the raw number.
				switch (stringReturn)
				{
					case "0":
						UserMessage = "The installation completed successfully.";
						break;
					case "2":
						UserMessage = "The system cannot find the specified file. \n\r\n\r" + packageLocation;
						break;
					case "3":
						UserMessage = "The system cannot find the path specified. \n\r\n\r" + packageLocation;
						break;
					case "1619":
						UserMessage = "This installation package \n\r\n\r " + packageLocation + "\n\r\n\rcould not be opened, please verify that it is accessible.";
						break;
					case "1620":
						UserMessage = "This installation package \n\r\n\r " + packageLocation + "\n\r\n\rcould not be opened, please verify that it is a valid MSI package.";
						break;
					default:
						UserMessage = "Please see... \n\r\n\r http://msdn.microsoft.com/library/default.asp url=/library/en-us/msi/setup/error_codes.asp \n\r\n\rError code: " + stringReturn;
						break;
				}

				UserMessage = UserMessage + "\nInstallation report";
				return UserMessage;
			}
			catch (ManagementException err)
			{
				// Exception text and type label are joined without a separator. Exception types
				// other than these two reach the caller.
				string UserMessage = err.Message + "Management Exception";
				return UserMessage;
			}
			catch (System.Runtime.InteropServices.COMException err)
			{
				string UserMessage = err.Message + "COM Exception";
				return UserMessage;
			}
		}
	}
}
namespace Endpoint_Support_Tool.Helpers
{
    /// <summary>
    /// All calls share the single static PowerShell instance and its runspace, so variables and
    /// functions defined by one script stay visible to later scripts.
    /// </summary>
    internal class PowerShellHandler
    {
        static PowerShell ps = PowerShell.Create();

        public static string Command(string Script)
        {
            string ErrorMessage = string.Empty;

            // Out-String after the script turns whatever objects the script outputs into formatted
            // text.
            ps.AddScript(Script);
            ps.AddCommand("Out-String");

            PSDataCollection<PSObject> Collect = new PSDataCollection<PSObject>();

            // Each new error record overwrites ErrorMessage, so only the last non-terminating
            // error is returned.
            EventHandler<DataAddedEventArgs> OnError = delegate (object sender, DataAddedEventArgs e)
            {
                ErrorMessage = ((PSDataCollection<ErrorRecord>)sender)[e.Index].ToString();
            };
            ps.Streams.Error.DataAdded += OnError;

            try
            {
                // BeginInvoke followed at once by EndInvoke blocks the caller until the pipeline
                // finishes; output goes into Collect.
                IAsyncResult AsyncObj = ps.BeginInvoke<PSObject, PSObject>(null, Collect);

                ps.EndInvoke(AsyncObj);
            }
            catch (Exception ex)
            {
                // A script that doesn't parse or throws comes back as its error text.
                ErrorMessage = ex.Message;
            }

            StringBuilder sb = new StringBuilder();

            foreach (PSObject Obj in Collect)
            {
                sb.AppendLine(Obj.BaseObject.ToString());
            }

            // The PowerShell instance is static and shared by every call, so the pipeline is
            // cleared here so that the next call starts empty instead of running after this
            // command, and this call's error handler is removed from the shared stream.
            ps.Commands.Clear();
            ps.Streams.Error.DataAdded -= OnError;

            // Any error text wins over output. A script that writes output and also one error
            // returns only the error.
            return (!string.IsNullOrEmpty(ErrorMessage) ? ErrorMessage : sb.ToString().Trim());
        }

        public static string RemoteCommand(string ComputerName, string Script)
        {
            string ErrorMessage = string.Empty;
            // The computer name is quoted with doubled single quotes. The script is placed inside
            // the script block as it is, so it must be valid PowerShell block content.
            string Command = "Invoke-Command -ComputerName '" + (ComputerName ?? string.Empty).Replace("'", "''") + "' -ScriptBlock { " + Script + "}";

            ps.AddScript(Command);
            ps.AddCommand("Out-String");

            PSDataCollection<PSObject> Collect = new PSDataCollection<PSObject>();

            EventHandler<DataAddedEventArgs> OnError = delegate (object sender, DataAddedEventArgs e)
            {
                ErrorMessage = ((PSDataCollection<ErrorRecord>)sender)[e.Index].ToString();
            };
            ps.Streams.Error.DataAdded += OnError;

            try
            {
                IAsyncResult Async = ps.BeginInvoke<PSObject, PSObject>(null, Collect);

                ps.EndInvoke(Async);
            }
            catch (Exception ex)
            {
                // A script that doesn't parse or throws comes back as its error text.
                ErrorMessage = ex.Message;
            }

            StringBuilder sb = new StringBuilder();

            foreach (PSObject Obj in Collect)
            {
                sb.AppendLine(Obj.BaseObject.ToString());
            }

            // As in Command, clearing and unsubscribing keep the shared instance ready for the
            // next call.
            ps.Commands.Clear();
            ps.Streams.Error.DataAdded -= OnError;

            return (!string.IsNullOrEmpty(ErrorMessage) ? ErrorMessage : sb.ToString().Trim());
        }
    }
}
