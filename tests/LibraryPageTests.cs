/*
 * Checks the order and search of a library's demo list, and the tutorial tree that is built from a
 * tab-indented topics file. A parent topic stays in the tree when a child matches the search.
 */
using System.Linq;
using PackageExplorer.Models;
using Xunit;

namespace PackageExplorer.Tests
{
    public class LibraryPageTests
    {
        /// <summary>
        /// Each line is Title|page with its tab count as depth; there is a blank line, a tab-only
        /// line and a two-tab jump under Reference.
        /// </summary>
        const string Topics = "Getting Started\n\tSetup|setup.html\n\n\tIntro|intro.html\n\t\tDetails|details.html\n\t\nReference\n\t\tZipFile|zipfile.html\nIndex|index.html\n";

        /// <summary>
        /// The topics file is written before the model is built because loading happens in the
        /// constructor.
        /// </summary>
        static MainWindowViewModel Zip()
        {
            var root = TestPackage.Write();
            TestPackage.Put(root, "ReadmeAssets/Topics/Zip.t", Topics);
            var model = new MainWindowViewModel(new[] { root });
            TestPackage.Select(model, "Zip");
            return model;
        }

        [Fact]
        public void Demos_ShowcaseThenFeaturedThenByTitle_AndSearchMatchesTitleOrDescription()
        {
            var model = Zip();

            // Showcase demos come first by title, then featured ones, then the rest; "Not a demo"
            // never appears.
            Assert.Equal(new[] { "Another Showcase", "Zip Demo", "Ftp Upload", "Aardvark" }, model.CurrentExamples.Select(e => e.Title));

            model.SearchQuery = "SENDS";
            Assert.Equal(new[] { "Ftp Upload" }, model.CurrentExamples.Select(e => e.Title));
            model.SearchQuery = "aardvark";
            Assert.Equal(new[] { "Aardvark" }, model.CurrentExamples.Select(e => e.Title));
        }

        [Fact]
        public void Tutorials_TreeFollowsTheTabs_PastBlankLinesAndAJumpOfTwoTabs()
        {
            var topics = Zip().CurrentTopics;

            Assert.Equal(new[] { "Getting Started", "Reference", "Index" }, topics.Select(t => t.Title));
            // A line with no '|' gives a heading with a null Url.
            Assert.Null(topics[0].Url);
            Assert.Equal(new[] { "Setup", "Intro" }, topics[0].Children.Select(t => t.Title));
            var details = topics[0].Children[1].Children.Single();
            // The page name is joined with a slash to the library's online help address.
            Assert.Equal("http://doc.test/zip/details.html", details.Url);
            Assert.Empty(details.Children);
            Assert.Equal("ZipFile", topics[1].Children.Single().Title);
        }

        [Fact]
        public void Tutorials_SearchKeepsMatchesWithTheTopicsAboveThem()
        {
            var model = Zip();

            // "details" keeps Getting Started and Intro as the path down to Details.
            model.SearchQuery = "details";
            var topic = model.CurrentTopics.Single();
            Assert.Equal("Getting Started", topic.Title);
            topic = topic.Children.Single();
            Assert.Equal("Intro", topic.Title);
            Assert.Equal("Details", topic.Children.Single().Title);

            model.SearchQuery = "setup";
            topic = model.CurrentTopics.Single();
            Assert.Equal("Setup", topic.Children.Single().Title);
        }
    }
}
