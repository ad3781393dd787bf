/*
 * Describes one demo example, with its folder path, thumbnail, platform, component names and tags,
 * plus featured and showcase flags.
 */
namespace PackageExplorer.Models {
  internal class ExampleInfo {
    public bool Featured { get; set; }
    public bool IsShowcase { get; set; }
    public string Title { get; set; }
    public string Description { get; set; }
    public string ThumbnailPath { get; set; }
    public string Path { get; set; }
    public string[] Components { get; set; }
    public string Platform { get; set; }
    public string[] Tags { get; set; }
  }
}
