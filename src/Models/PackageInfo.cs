/*
 * Builds an in-memory catalog of a package folder from three sources: project descriptions in
 * ReadmeAssets/package.xml, demo folders under Samples, and .cs snippet files under
 * ReadmeAssets/CodeSnippets. Load fills every collection. The snippet pass runs last because it
 * uses Projects and ProjectsMap from the XML pass to resolve folder names. Both folder passes go
 * through the recursive ScanDir walker, whose callback decides for each entry whether to continue,
 * skip or stop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PackageExplorer.Models {
    /// <summary>
    /// This class keeps information about this package.
    /// </summary>
    internal class PackageInfo {
        public string RootPath { get; set; }

        /// <summary>
        /// Keeps the order of the project elements in the XML, and duplicates stay in this list.
        /// </summary>
        public List<ProjectInfo> Projects { get; private set; }
        /// <summary>
        /// Keyed by the name attribute. When names repeat, the later project replaces the earlier
        /// one here.
        /// </summary>
        public Dictionary<string, ProjectInfo> ProjectsMap { get; private set; }

        /// <summary>
        /// Keyed by the component names from a readme's Components line, so one example can sit in
        /// several lists.
        /// </summary>
        public Dictionary<string, List<ExampleInfo>> Examples { get; private set; }
        /// <summary>
        /// Keyed by snippet folder name or by a project whose related list names that folder.
        /// </summary>
        public Dictionary<string, List<CodeSnippetInfo>> CodeSnippets { get; private set; }

        [Flags]
        private enum ScanOpt { ScanDirs = 1, ScanFiles = 2, Recursive = 4 }
        private enum ScanResult { Continue, Skip, Cancel }
        /// <summary>
        /// Visits subdirectories first, then files, and passes the callback the path and whether it
        /// is a directory. Continue on a directory descends only when Recursive is set. Skip leaves
        /// out that subtree. The same patterns apply at every level.
        /// </summary>
        private static void ScanDir(string path, string dirPattern, string filePattern, ScanOpt scanOpt, Func<string, bool, ScanResult> dlg) {
            if (scanOpt.HasFlag(ScanOpt.ScanDirs)) {
                foreach (var dir in dirPattern != null ? Directory.GetDirectories(path, dirPattern) : Directory.GetDirectories(path)) {
                    var r = dlg(dir, true);
                    if (r == ScanResult.Skip) continue;
                    // Cancel returns from this level only, so this folder's files are not visited,
                    // but the calling level goes on with its next sibling.
                    if (r == ScanResult.Cancel) return;
                    if (scanOpt.HasFlag(ScanOpt.Recursive)) {
                        ScanDir(dir, dirPattern, filePattern, scanOpt, dlg);
                    }
                }
            }
            if (scanOpt.HasFlag(ScanOpt.ScanFiles)) {
                foreach (var file in filePattern != null ? Directory.GetFiles(path, filePattern) : Directory.GetFiles(path)) {
                    var r = dlg(file, false);
                    if (r == ScanResult.Skip) continue;
                    if (r == ScanResult.Cancel) break;
                }
            }
        }

        public static PackageInfo Load(string rootPath) {
            PackageInfo p = new PackageInfo();

            p.RootPath = rootPath;

            var package = new System.Xml.XmlDocument();
            package.Load(rootPath + "/ReadmeAssets/package.xml");

            p.Projects = new List<ProjectInfo>();
            p.ProjectsMap = new Dictionary<string, ProjectInfo>();
            foreach (System.Xml.XmlElement c in package.SelectNodes("/projects/project")) {
                ProjectInfo pi = new ProjectInfo();
                pi.Name = c.GetAttribute("name");
                pi.FullName = c.GetAttribute("fullName");
                pi.Version = c.GetAttribute("version");
                pi.ShortName = c.GetAttribute("shortName");
                pi.ComponentName = c.GetAttribute("componentName");
                pi.ProductUrl = c.GetAttribute("productUrl");
                // Only the exact value "1" marks a package.
                pi.IsPackage = c.GetAttribute("isPackage") == "1";
                pi.OnlineHelpUrl = c.GetAttribute("onlineHelpUrl");
                string related = c.GetAttribute("related");
                // Spaces are removed before splitting, so "Grid, Chart" gives ["Grid", "Chart"].
                // GetAttribute yields a string even for a missing attribute, so Related is set for
                // every project.
                if (related != null) pi.Related = related.Replace(" ", "").Split(',');
                // Each project element needs a description child, and its text is trimmed.
                pi.Description = c.SelectSingleNode("description").InnerText.Trim();
                // The icon path comes from the component name, and the file is not checked for
                // existence.
                pi.IconPath = rootPath + "\\ReadmeAssets\\" + pi.ComponentName + ".png";
                p.Projects.Add(pi);
                p.ProjectsMap[pi.Name] = pi;
            }

            p.Examples = new Dictionary<string, List<ExampleInfo>>();
            // Only directories are walked. A folder with a readme.txt and a Tags line becomes one
            // example. A folder without a readme, or with no Tags line, is descended into so that
            // nested demos are found.
            ScanDir(rootPath + "\\Samples", null, null, ScanOpt.ScanDirs | ScanOpt.Recursive, (dir, isDir) => {
                // A folder ending in \VB is skipped along with everything below it.
                if (dir.EndsWith("\\VB", StringComparison.OrdinalIgnoreCase)) return ScanResult.Skip;
                string fname = dir + "\\readme.txt";
                if (File.Exists(fname)) {
                    var ex = new ExampleInfo();
                    using (StreamReader rd = new StreamReader(fname)) {
                        string line;
                        // Keys must match exactly, with their case and single space. A repeated
                        // key overwrites the earlier value.
                        while ((line = rd.ReadLine()) != null) {
                            if (line.StartsWith("Title: ", StringComparison.Ordinal)) {
                                ex.Title = line.Substring("Title: ".Length);
                            } else if (line.StartsWith("Description: ", StringComparison.Ordinal)) {
                                ex.Description = line.Substring("Description: ".Length);
                            } else if (line.StartsWith("Components: ", StringComparison.Ordinal)) {
                                ex.Components = line.Substring("Components: ".Length).Replace(" ", "").Split(',');
                            } else if (line.StartsWith("Platform: ", StringComparison.Ordinal)) {
                                ex.Platform = line.Substring("Platform: ".Length);
                            } else if (line.StartsWith("Tags: ", StringComparison.Ordinal)) {
                                ex.Tags = line.Substring("Tags: ".Length).Replace(" ", "").Split(',');
                            }
                        }
                    }
                    // The readme is ignored without tags, and the walk continues into its
                    // subfolders.
                    if (ex.Tags == null) return ScanResult.Continue; // tags not specified
                    ex.Path = dir;
                    // Tag matching is exact and case-sensitive. "Tags: showcase, featured" sets
                    // both flags.
                    ex.IsShowcase = ex.Tags.Contains("showcase");
                    ex.Featured = ex.Tags.Contains("featured");
                    // Takes the first readme*.gif that GetFiles returns, or null when there is
                    // none.
                    var thumbnails = Directory.GetFiles(dir, "readme*.gif");
                    ex.ThumbnailPath = thumbnails.Length > 0 ? thumbnails[0] : null;
                    // Components stays null when the readme has no Components line; such a demo is
                    // filed under no library.
                    foreach (var componentName in ex.Components ?? new string[0]) {
                        List<ExampleInfo> lst;
                        if (!p.Examples.TryGetValue(componentName, out lst)) p.Examples[componentName] = lst = new List<ExampleInfo>();
                        lst.Add(ex);
                    }

                    // Skip keeps folders nested inside an example from being read as separate
                    // examples.
                    return ScanResult.Skip;
                }
                return ScanResult.Continue;
            });

            p.CodeSnippets = new Dictionary<string, List<CodeSnippetInfo>>();
            string cpath = rootPath + "\\ReadmeAssets\\CodeSnippets";
            // Walks directories and *.cs files recursively. Directories return Continue so their
            // files are reached.
            ScanDir(cpath, null, "*.cs", ScanOpt.ScanDirs | ScanOpt.ScanFiles | ScanOpt.Recursive, (fpath, isDir) => {
                // Excludes VB folders and their whole subtree.
                if (fpath.EndsWith("\\VB", StringComparison.OrdinalIgnoreCase)) return ScanResult.Skip;
                if (!isDir) {
                    var ex = new CodeSnippetInfo();
                    using (StreamReader rd = new StreamReader(fpath)) {
                        string line;
                        while ((line = rd.ReadLine()) != null) {
                            if (line.StartsWith("// Example Title :", StringComparison.Ordinal)) {
                                // The prefix is matched and cut without the trailing space, and
                                // Trim removes it.
                                ex.Title = line.Substring("// Example Title :".Length).Trim();
                            } else if (line.StartsWith("// Example Description :", StringComparison.Ordinal)) {
                                ex.Description = line.Substring("// Example Description :".Length).Trim();
                            } else if (line.StartsWith("// Example Group :", StringComparison.Ordinal)) {
                                ex.Group = line.Substring("// Example Group :".Length).Trim();
                            }
                            // After the first line the group defaults to "Misc", but a later Group
                            // line still overrides it. A file whose third line is "// Example
                            // Group : Data" ends with "Data".
                            if (ex.Group == null) ex.Group = "Misc";
                        }
                        // Files without a title are not recorded.
                        if (ex.Title == null) return ScanResult.Continue; // title not specified
                    }
                    ex.Path = fpath;
                    // The first folder under the snippets root names the project, e.g.
                    // "...\CodeSnippets\Grid\Sort\a.cs" gives "Grid". A file lying directly in the
                    // root names no project and is skipped.
                    int index = fpath.IndexOf('\\', cpath.Length + 1);
                    if (index == -1) return ScanResult.Continue;
                    var projectName = fpath.Substring(cpath.Length + 1, index - cpath.Length - 1);
                    // A folder that is not a project name is also filed under every project whose
                    // related list contains it. The same snippet object is shared by those lists.
                    if (!p.ProjectsMap.ContainsKey(projectName)) {
                        foreach (var proj in p.Projects) {
                            if (proj.Related.Contains(projectName)) {
                                AddCodeSnippet(p, ex, proj.Name);
                            }
                        }
                    }
                    // Also filed under the folder name itself, whether or not that names a
                    // project.
                    AddCodeSnippet(p, ex, projectName);
                }
                return ScanResult.Continue;
            });

            return p;
        }

        /// <summary>
        /// Appends the snippet to the project's list and creates the list on first use.
        /// </summary>
        private static void AddCodeSnippet(PackageInfo p, CodeSnippetInfo ex, string projectName) {
            List<CodeSnippetInfo> lst;
            if (!p.CodeSnippets.TryGetValue(projectName, out lst)) {
                lst = new List<CodeSnippetInfo>();
                p.CodeSnippets[projectName] = lst;
            }
            lst.Add(ex);
        }
    }
} // End of Models namespace
