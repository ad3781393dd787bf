/*
 * Checks that building the view model on a package root loads projects from package.xml and files
 * each readme-described demo under every library named on its Components line. A readme with no
 * Tags line is skipped, but the folders below it are still searched.
 */
using System.IO;
using System.Linq;
using PackageExplorer.Models;
using Xunit;

namespace PackageExplorer.Tests
{
    public class LoadTests
    {
        [Fact]
        public void Start_LoadsProjectsAndFilesEachDemoUnderItsComponents()
        {
            var root = TestPackage.Write();
            var model = new MainWindowViewModel(new[] { root });

            // Projects keep their order from package.xml.
            Assert.Equal(new[] { "Suite", "Bundle", "Zip", "Ftp" }, model._packageInfo.Projects.Select(p => p.Name));
            var zip = model._packageInfo.ProjectsMap["Zip"];
            // fullName and version are joined with " v".
            Assert.Equal("Ultimate Zip v3.1", zip.FullNameWithVersion);
            Assert.Equal("http://zip.test", zip.ProductUrl);
            Assert.Equal("http://doc.test/zip", zip.OnlineHelpUrl);
            // The related list is split at commas and trimmed.
            Assert.Equal(new[] { "Ftp", "Suite" }, zip.Related);
            // The icon is ReadmeAssets plus componentName with ".png", joined by a backslash.
            Assert.Equal(root + "\\ReadmeAssets\\zip.png", zip.IconPath);
            // The description loses its surrounding spaces.
            Assert.Equal("The whole suite", model.MainProject.Description);
            Assert.True(model.MainProject.IsPackage);
            Assert.False(zip.IsPackage);

            var demo = model._packageInfo.Examples["Zip"].Single(e => e.Title == "Zip Demo");
            // A demo named by two libraries is one shared object.
            Assert.Same(demo, model._packageInfo.Examples["Ftp"].Single(e => e.Title == "Zip Demo"));
            Assert.Equal("Packs a folder", demo.Description);
            Assert.True(demo.IsShowcase);
            Assert.False(demo.Featured);
            // The gif beside the readme becomes its thumbnail.
            Assert.Equal("readme1.gif", Path.GetFileName(demo.ThumbnailPath));
        }

        [Fact]
        public void Load_ReadmeWithoutTags_IsNoDemoButTheFoldersBelowItAreSearched()
        {
            var root = TestPackage.Write();
            // A demo readme with no Components line belongs to no library but stops no load.
            TestPackage.Put(root, "Samples/Loose/readme.txt", "Title: Loose\nTags: showcase");
            var model = new MainWindowViewModel(new[] { root });

            // Ftp Upload sits below the Group folder, whose readme lacks Tags.
            var ftpTitles = model._packageInfo.Examples["Ftp"].Select(e => e.Title).ToArray();
            Assert.Contains("Ftp Upload", ftpTitles);
            Assert.DoesNotContain("Not a demo", model._packageInfo.Examples["Zip"].Select(e => e.Title));
        }
    }
}
