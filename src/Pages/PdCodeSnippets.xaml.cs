/*
 * Shows a read-only, syntax-highlighted code sample for the snippet selected in the tree, in C# or
 * VB. Each language button restyles both buttons, switches the highlighter, stores the tab index
 * in the shared view model and reloads the sample. A change of tree selection reloads the sample
 * in the stored language. ShowCode splits the snippet path into a sample directory and a file
 * name, then passes them to XmlDocExample.GetCodeExample.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using HelpBuilderPro.ClassReference.XmlDoc;
using PackageExplorer.Models;

namespace PackageExplorer.Pages
{
	public partial class PdCodeSnippets
	{
		public PdCodeSnippets()
		{
			InitializeComponent();
			// These handlers, together with the two at the end of the class, make the box
			// read-only: typed text, Ctrl+V, Ctrl+X, Delete and Backspace are all swallowed.
			Codebox.PreviewTextInput += Codebox_PreviewTextInput;
			Codebox.PreviewKeyDown += Codebox_PreviewKeyDown;

			SelectLanguage(true);
			DataContext = MainWindow._model;
		}

		private void SelectLanguage(bool cs)
		{
			var mgr = AurelienRibon.Ui.SyntaxHighlightBox.HighlighterManager.Instance;
			var hl = mgr.Highlighters[cs ? "VHDL_CS" : "VHDL_VB"];
			Codebox.CurrentHighlighter = hl;
		}

		private void CS_Click(object sender, RoutedEventArgs e)
		{
			CsBtn.Style = (Style) Resources["MaterialDesignRaisedButton"];
			Style flat = (Style) Resources["MaterialDesignFlatButton"];

			VbBtn.Style = flat;

			SelectLanguage(true);

			((MainWindowViewModel)DataContext).CurrentCodeTab = 0;
			ShowCode(true);
		}

		private void VB_Click (object sender, RoutedEventArgs e)		
		{
			Style flat = (Style) Resources["MaterialDesignFlatButton"];
			CsBtn.Style = flat;

			VbBtn.Style = (Style) Resources["MaterialDesignRaisedButton"];

			SelectLanguage(false);

			((MainWindowViewModel) DataContext).CurrentCodeTab = 1;
			ShowCode(false);
		}

		private void ShowCode (bool cs)
		{
			// A node that is not a snippet, or no selection, gives null, and the box is left
			// unchanged.
			var codeInfo = CodeSnippetsTreeView.SelectedItem as CodeSnippetInfo;

			if (codeInfo == null)
				return;

			var path = codeInfo.Path;
			// The path must contain \CS\ in any case. For "D:\S\CS\Ftp\Upload.cs", idCs is 4, so
			// the directory is "D:\S" and the name is "Ftp\Upload", with the 3-character extension
			// dropped. The VB view reads the same name from the VB folder.
			int idCs = path.IndexOf("\\CS\\", StringComparison.OrdinalIgnoreCase);

			// File name is really everything after the lang (i.e. "CS" or "VB")
			// which itself is the file name + "." + the lang
			var se = XmlDocExample.GetCodeExample(path.Substring(0, idCs), path.Substring(idCs + 4, path.Length - idCs - 3 - 4), cs);

			// GetCodeExample reports failures through its Exception property instead of throwing.
			if (se.Exception == null)
			{
				var exampleData = cs
					? "// Example Description: " + se.ExampleDescription
					: "' Example Description: " + se.ExampleDescription;
				
				Codebox.Text = exampleData + "\r\n" + se.ExampleCode;
			}
			else
			{
				Codebox.Text = "Error loading file " + codeInfo.Path + "\r\n\r\nError: " + se.Exception;
			}
		}

		private void Codebox_PreviewKeyDown (object sender, KeyEventArgs e)
		{
			// Ctrl+C is not swallowed, so text can still be copied.
			if ((e.Key == Key.V || e.Key == Key.X) && Keyboard.Modifiers == ModifierKeys.Control)
				e.Handled = true;
			switch (e.Key)
			{
				case Key.Delete:
				case Key.Back:
					e.Handled = true;
					break;
			}
		}

		private void Codebox_PreviewTextInput (object sender, TextCompositionEventArgs e)
		{
			e.Handled = true;
		}

		private void CodeSnippets_SelectedItemChanged(object sender, RoutedEventArgs e)
		{
			// Tab 0 means C#, so the sample reloads in whichever language was last stored.
			ShowCode(((MainWindowViewModel)DataContext).CurrentCodeTab == 0);
		}
	}
}
