/*
 * Handles the home page buttons, which act on the example or library bound to the clicked button,
 * and shares the main window's model as data context.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using PackageExplorer.Models;

namespace PackageExplorer.Pages {
  public partial class Home {
    public Home() {
      InitializeComponent();
      DataContext = MainWindow._model;
    }

    private void OpenFolder_OnClick(object sender, RoutedEventArgs e) {
      PdDemoExamples.OpenFolder(sender);
    }

    private void OpenProject_OnClick(object sender, RoutedEventArgs e) {
      PdDemoExamples.OpenProject(sender);
    }

    private void Explore_OnClick(object sender, RoutedEventArgs e) {
      // Explore puts the clicked library into the shared model as the selected one.
      MainWindow._model.SelectedLibrary = (ProjectInfo)((Button)sender).DataContext;
    }

    private void OpenWebpage_OnClick(object sender, RoutedEventArgs e) {
      Process.Start(((ProjectInfo)((Button)sender).DataContext).ProductUrl);
    }

    private void Purchase_OnClick(object sender, RoutedEventArgs e) {
      Process.Start(((ProjectInfo)((Button)sender).DataContext).ProductUrl + "/buy");
    }
  }
}
