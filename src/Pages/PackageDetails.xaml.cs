/*
 * Runs the package details page, where three buttons switch between the Demos, Code Snippets and
 * Tutorials tabs of the shared model. Each tab handler gives its own button the raised style and
 * the other two the flat style, then sets CurrentTab: 0 for demos, 1 for snippets and 2 for
 * tutorials. Home clears the selected library on the shared model.
 */
using System.Windows;

namespace PackageExplorer.Pages
{
  public partial class PackageDetails
  {
    public PackageDetails() {
      InitializeComponent();
      DataContext = MainWindow._model;
    }

    private void Demos_Click(object sender, RoutedEventArgs e) {
      DemosBtn.Style = (Style)Resources["MaterialDesignRaisedButton"];
      var style = (Style)Resources["MaterialDesignFlatButton"];
      CodeSnippetsBtn.Style = style;
      TutorialsBtn.Style = style;
      ((Models.MainWindowViewModel)DataContext).CurrentTab = 0;
    }

    private void CodeSnippets_Click(object sender, RoutedEventArgs e) {
      var style = (Style)Resources["MaterialDesignFlatButton"];
      DemosBtn.Style = style;
      CodeSnippetsBtn.Style = (Style)Resources["MaterialDesignRaisedButton"];
      TutorialsBtn.Style = style;
      ((Models.MainWindowViewModel)DataContext).CurrentTab = 1;
    }

    private void Tutorials_Click(object sender, RoutedEventArgs e) {
      var style = (Style)Resources["MaterialDesignFlatButton"];
      DemosBtn.Style = style;
      CodeSnippetsBtn.Style = style;
      TutorialsBtn.Style = (Style)Resources["MaterialDesignRaisedButton"];
      ((Models.MainWindowViewModel)DataContext).CurrentTab = 2;
    }

    private void Home_Click(object sender, RoutedEventArgs e) {
      MainWindow._model.SelectedLibrary = null;
    }
  }
}
