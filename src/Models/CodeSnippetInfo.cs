/*
 * Describes one code snippet: its group, title, description and path.
 */
namespace PackageExplorer.Models {
  internal class CodeSnippetInfo {
    public string Group { get; set; }
    public string Title { get; set; }
    public string Description { get; set; }
    public string Path { get; set; }
  }
}
