/*
 * Opens the main window with the command-line arguments, and writes each unhandled dispatcher
 * exception to a log file and a message box.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Threading;

namespace PackageExplorer
{
	public partial class App
	{
		void Application_Startup (object sender, StartupEventArgs e)
		{
			Application.Current.DispatcherUnhandledException += OnErr;
			var m = new MainWindow(e.Args);
			m.Show();
		}

		private void OnErr (object sender, DispatcherUnhandledExceptionEventArgs e)
		{
			// The file is opened in append mode, so earlier entries are kept.
			using (var stream = new StreamWriter("log.txt", true))
			{
				stream.WriteLine(e.Exception);
			}
			
			MessageBox.Show(e.Exception.ToString(), "Error");
		}
	}
}
