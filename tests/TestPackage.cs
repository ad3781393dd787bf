/*
 * Builds a throwaway package folder under a new random temp name on each call, so every test reads
 * its own copy. Put writes any file and creates its folders, and Select sets the current library
 * without running its setter.
 */
using System.IO;
using System.Reflection;
using PackageExplorer.Models;

namespace PackageExplorer.Tests
{
    /// <summary>
    /// Writes a small package folder in the layout that PackageInfo.Load reads.
    /// </summary>
    internal static class TestPackage
    {
        public static string Write()
        {
            var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // Suite and Bundle are packages, Bundle has no componentName, and Suite's description
            // has spaces around it for the trimming check.
            Put(root, "ReadmeAssets/package.xml",
                "<projects>" +
                "<project name='Suite' fullName='Suite' version='5.0' componentName='suite' productUrl='http://suite.test' onlineHelpUrl='http://doc.test/suite' isPackage='1'><description> The whole suite </description></project>" +
                "<project name='Bundle' fullName='Net Bundle' version='5.0' isPackage='1'><description>Bundle</description></project>" +
                "<project name='Zip' fullName='Ultimate Zip' version='3.1' componentName='zip' productUrl='http://zip.test' onlineHelpUrl='http://doc.test/zip' related='Ftp, Suite'><description>Zip files</description></project>" +
                "<project name='Ftp' fullName='Ultimate FTP' version='2.0' componentName='ftp'><description>FTP client</description></project>" +
                "</projects>");
            // Creates the CodeSnippets folder empty, with no snippet files in it.
            Directory.CreateDirectory(Path.Combine(root, "ReadmeAssets/CodeSnippets"));
            Put(root, "Samples/ZipDemo/readme.txt", "Title: Zip Demo\nDescription: Packs a folder\nComponents: Zip, Ftp\nTags: showcase");
            Put(root, "Samples/ZipDemo/readme1.gif", "");
            Put(root, "Samples/Streams/readme.txt", "Title: Another Showcase\nDescription: Shows zip streams\nComponents: Zip\nTags: showcase");
            // Has no Tags line, so the loader skips it as a demo but still searches the FtpUpload
            // folder beneath it.
            Put(root, "Samples/Group/readme.txt", "Title: Not a demo\nComponents: Zip");
            Put(root, "Samples/Group/FtpUpload/readme.txt", "Title: Ftp Upload\nDescription: Sends files\nComponents: Ftp, Zip\nTags: featured");
            Put(root, "Samples/Plain/readme.txt", "Title: Aardvark\nDescription: Plain sample\nComponents: Zip\nTags: sample");
            return root;
        }

        /// <summary>
        /// relativePath may use forward slashes; an existing file is overwritten.
        /// </summary>
        public static void Put(string root, string relativePath, string text)
        {
            var path = Path.Combine(root, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }

        /// <summary>
        /// Writes the private field by reflection, so no change is notified; an unknown name throws
        /// from the ProjectsMap lookup.
        /// </summary>
        public static void Select(MainWindowViewModel model, string name)
        {
            // The SelectedLibrary setter names PdCodeSnippets, a WPF page that Mono cannot load.
            typeof(MainWindowViewModel).GetField("_selectedLibrary", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(model, model._packageInfo.ProjectsMap[name]);
        }
    }
}
