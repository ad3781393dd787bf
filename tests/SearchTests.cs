/*
 * Checks the home page filters driven by SearchQuery, that bound lists are already rebuilt when
 * PropertyChanged fires, and that the left menu's own query filters only its list.
 */
using System.Collections.Generic;
using System.Linq;
using PackageExplorer.Models;
using Xunit;

namespace PackageExplorer.Tests
{
    public class SearchTests
    {
        [Fact]
        public void HomeSearch_FiltersLibrariesAndShowcaseDemos()
        {
            var model = new MainWindowViewModel(new[] { TestPackage.Write() });

            // The package projects Suite and Bundle are left out.
            Assert.Equal(new[] { "Zip", "Ftp" }, model.FilteredLibraries.Select(p => p.Name));
            Assert.Equal(new[] { "Another Showcase", "Zip Demo" }, model.FilteredShowcaseExamples.Select(e => e.Title));

            // Matches "Ultimate Zip" but not "Ultimate FTP".
            model.SearchQuery = "ultimate z";
            Assert.Equal(new[] { "Zip" }, model.FilteredLibraries.Select(p => p.Name));
            // "Another Showcase" matches through its description "Shows zip streams".
            model.SearchQuery = "STREAMS";
            Assert.True(model.IsFilteredLibrariesEmpty);
            Assert.Equal(new[] { "Another Showcase" }, model.FilteredShowcaseExamples.Select(e => e.Title));
            model.SearchQuery = "demo";
            Assert.Equal(new[] { "Zip Demo" }, model.FilteredShowcaseExamples.Select(e => e.Title));
        }

        [Fact]
        public void SearchQuery_BindingsReadTheNewListsWhenNotified()
        {
            var model = new MainWindowViewModel(new[] { TestPackage.Write() });
            Assert.Equal(2, model.FilteredLibraries.Length);
            Assert.Equal(2, model.FilteredShowcaseExamples.Length);
            var read = new Dictionary<string, int>();
            // Records each list's length inside the handler, which proves the new list is ready
            // when the event is raised.
            model.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(model.FilteredLibraries)) read[e.PropertyName] = model.FilteredLibraries.Length;
                if (e.PropertyName == nameof(model.FilteredShowcaseExamples)) read[e.PropertyName] = model.FilteredShowcaseExamples.Length;
            };

            model.SearchQuery = "ftp";

            Assert.Equal(1, read[nameof(model.FilteredLibraries)]);
            // Zip Demo names Ftp among its components but is still expected to be dropped.
            Assert.Equal(0, read[nameof(model.FilteredShowcaseExamples)]);
        }

        [Fact]
        public void LibraryMenu_LeftSearchFiltersTheMenuOnly()
        {
            var model = new MainWindowViewModel(new[] { TestPackage.Write() });
            Assert.Equal(new[] { "Zip", "Ftp" }, model.LeftFilteredLibraries.Select(p => p.Name));
            ProjectInfo[] notified = null;
            model.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(model.LeftFilteredLibraries)) notified = model.LeftFilteredLibraries;
            };

            // Only LeftFilteredLibraries changes; FilteredLibraries keeps both libraries.
            model.LeftSearchQuery = "FTP";

            Assert.Equal(new[] { "Ftp" }, notified.Select(p => p.Name));
            Assert.Equal(new[] { "Zip", "Ftp" }, model.FilteredLibraries.Select(p => p.Name));
            model.LeftSearchQuery = "none";
            Assert.True(model.IsLeftFilteredLibrariesEmpty);
        }
    }
}
