/*
 * Describes one library or package, with names, version, links, description, icon and related
 * entries, plus a combined display name.
 */
namespace PackageExplorer.Models {
  internal class ProjectInfo {
    public string Name { get; set; }
    public string FullName { get; set; }
    public string Version { get; set; }
    public string FullNameWithVersion {
      get {
        // For FullName "Grid" and Version "3.2", this yields "Grid v3.2".
        return FullName + " v" + Version;
      }
    }
    public string ShortName { get; set; }
    public string ComponentName { get; set; }
    public bool IsPackage { get; set; }
    public string ProductUrl { get; set; }
    public string OnlineHelpUrl { get; set; }
    public string Description { get; set; }
    public string[] Related { get; set; }
    public string IconPath { get; set; }
  }
}
