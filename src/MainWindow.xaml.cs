/*
 * Builds the window's view model from the command-line arguments and puts it in a static field,
 * which the pages use as their data context. Menu clicks change the selected library, swap the
 * primary theme color, close the window, or open folders, help files and web pages through the
 * shell.
 */
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using MaterialDesignThemes.Wpf;
using MahApps.Metro.Controls;
using PackageExplorer.Models;

namespace PackageExplorer
{
	public partial class MainWindow
	{
		/// <summary>
		/// Set by the constructor. It holds the model of the most recently created window.
		/// </summary>
		internal static MainWindowViewModel _model;

		public MainWindow (string[] args)
		{
			InitializeComponent();
			DataContext = _model = new MainWindowViewModel(args);
		}

		private void LibList_OnPreviewMouseLeftButtonUp (object sender, MouseButtonEventArgs e)
		{
			// Walks up from the element holding mouse capture. If that element is inside a scroll
			// bar, the button release ended a scroll-bar drag, not an item pick, so the selection
			// and the menu are left as they are.
			for (DependencyObject o = Mouse.Captured as DependencyObject; o != null; o = VisualTreeHelper.GetParent(o))
			{
				if (o is ScrollBar)
					return;
			}
			_model.SelectedLibrary = (ProjectInfo) ((ListBox) sender).SelectedItem;
			MenuToggleButton.IsChecked = false;
		}
		
		private void Home_OnClick (object sender, RoutedEventArgs e)
		{			
			// With no library selected, the help lookup falls back to the main project.
			_model.SelectedLibrary = null;
			MenuToggleButton.IsChecked = false;
		}

		private void OnTheme1 (object sender, RoutedEventArgs e)
		{
			ApplyPrimary("blue");
		}

		private void OnTheme2 (object sender, RoutedEventArgs e)
		{			
			ApplyPrimary("deeppurple");
		}

		private static void ApplyPrimary (string name)
		{
			// Swaps the primary palette color for the swatch with this name.
			new PaletteHelper().ReplacePrimaryColor(name);
		}

		private void OpenFolder_OnClick (object sender, RoutedEventArgs e)
		{
			// Passes the package root folder to the shell, which opens it in a file browser.
			Process.Start(_model._packageInfo.RootPath);
		}

		private void OpenOnlineHelp_OnClick (object sender, RoutedEventArgs e)
		{
			ProjectInfo proj = _model.SelectedLibrary ?? _model.MainProject;
			string baseName = MainWindowViewModel.GetName(proj);

			// A null name means there is no product help, so the general documentation site opens.
			if (baseName == null)
			{
				Process.Start("http://doc.componentpro.example");
			}
			else
			{
				// A local compiled help file under Help\<name>\ is used before any web page.
				string localPath = _model._packageInfo.RootPath + string.Format("\\Help\\{0}\\{1}.{2}.chm", baseName, "ComponentPro", baseName);
				if (File.Exists(localPath))
				{
					Process.Start(localPath);
				}
				else
				{
					// Uses the project's own help URL, or a page built from the fixed prefix and
					// the name when that URL is null or empty.
					Process.Start(string.IsNullOrEmpty(proj.OnlineHelpUrl) ? string.Format("http://doc.componentpro.example/{0}-{1}", "ComponentPro", baseName) : proj.OnlineHelpUrl);
				}
			}
		}

		private void QAS_OnClick (object sender, RoutedEventArgs e)
		{
			Process.Start("https://www.componentpro.example/qa?action=new-post");
		}

		private void Purchase_OnClick (object sender, RoutedEventArgs e)
		{
			Process.Start("https://www.componentpro.example/purchase");
		}

		private void EmailButton_OnClick (object sender, RoutedEventArgs e)
		{
			Process.Start("mailto:support@sellatix.example");
		}

		private void OnClose (object sender, RoutedEventArgs e)
		{
			Application.Current.MainWindow.Close();
		}

		private void AccIcon_PreviewMouseDown (object sender, MouseButtonEventArgs e)
		{
			Process.Start("https://www.componentpro.example/account");
		}
	}
}
