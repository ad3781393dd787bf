/*
 * Opens an example's folder, or a solution file from that folder, chosen by the newest Visual
 * Studio found in the registry. HighestVsVersion checks versions from 15.0 down to 10.0, and
 * OpenProject uses the year it returns to choose among the folder's .sln files.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using PackageExplorer.Models;

namespace PackageExplorer.Pages {
  public partial class PdDemoExamples {
    public PdDemoExamples() {
      InitializeComponent();
      DataContext = MainWindow._model;
    }

    private static int HighestVsVersion {
      get {
        if (IsVsInstalled("15.0")) return 2017;
        if (IsVsInstalled("14.0")) return 2015;
        if (IsVsInstalled("12.0")) return 2013;
        if (IsVsInstalled("11.0")) return 2012;
        if (IsVsInstalled("10.0")) return 2010;
        // If no known version is registered, the code goes on as if 2015 were present.
        return 2015;
      }
    }

    /// <summary>
    /// A version counts as installed when its DTE key exists under HKEY_CLASSES_ROOT, and any
    /// exception while reading the registry counts as not installed.
    /// </summary>
    private static bool IsVsInstalled(string version) {
      try {
        using (var key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("VisualStudio.DTE." + version)) {
          return key != null;
        }
      } catch { }

      return false;
    }

    private void OpenFolder_OnClick(object sender, RoutedEventArgs e)
    {
      OpenFolder(sender);
    }

    private void OpenProject_OnClick(object sender, RoutedEventArgs e)
    {
      OpenProject(sender);
    }

    internal static void OpenFolder(object sender)
    {
      Process.Start(((ExampleInfo)((Button)sender).DataContext).Path);
    }

    internal static void OpenProject(object sender)
    {
      const string VER_SUFFIX = "_";
      // An example folder with no .sln has no project to open.
      string[] files = Directory.GetFiles(((ExampleInfo)((Button)sender).DataContext).Path, "*.sln");
      if (files.Length == 0) return;
      string fileToOpen = null;
      // For 2015 and later, the first solution whose name does not end in an underscore and digits
      // is chosen, so "Demo.sln" wins over "Demo_2013.sln".
      if (HighestVsVersion >= 2015)
      {
        foreach (var filepath in files)
        {
          if (!Regex.IsMatch(Path.GetFileNameWithoutExtension(filepath), ".*_\\d+$"))
          {
            fileToOpen = filepath;
            break;
          }
        }
      }
      else
      {
        // For older versions, the solution named for that year is chosen, such as "Demo_2013.sln"
        // when 2013 is the newest.
        foreach (var filepath in files)
        {
          if (filepath.EndsWith(VER_SUFFIX + HighestVsVersion + ".sln", StringComparison.OrdinalIgnoreCase))
          {
            fileToOpen = filepath;
            break;
          }
        }
      }

      if (fileToOpen == null)
      {
        // If no name matches, the last file returned by the search is opened.
        fileToOpen = files[files.Length - 1];
      }

      Process.Start(fileToOpen);
    }
  }
}
