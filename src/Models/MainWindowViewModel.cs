/*
 * Backs the main window. It loads a package description once from a root folder and exposes the
 * pages the window shows. From that description it derives filtered, sorted lists of libraries,
 * showcase examples, per-library examples, code snippets and help topics. Each derived list is
 * cached in a field beside a flag, and a getter rebuilds its list only when the flag is false. The
 * search-query and selected-library setters clear these flags before raising PropertyChanged, and
 * selecting a library switches the content from the home page to the details page, whose inner
 * page is chosen by CurrentTab.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml.Serialization;
using System.IO;
using System.Text.RegularExpressions;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using PackageExplorer.Pages;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using MaterialDesignThemes.Wpf;

namespace PackageExplorer.Models
{
    /// <summary>
    /// Implements INotifyPropertyChanged so that WPF bindings re-read whichever property is named
    /// in each PropertyChanged event.
    /// </summary>
    internal class MainWindowViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Created on first read and then kept, so every later read and binding gets the same page
        /// instance, along with whatever state it holds.
        /// </summary>
        public object HomeView
        {
            get
            {
                if (_homeView == null)
                {
                    _homeView = new Home();
                }
                return _homeView;
            }
        }
        public object LibsView
        {
            get
            {
                if (_libsView == null)
                {
                    _libsView = new PackageDetails();
                }
                return _libsView;
            }
        }
        public object DemosView
        {
            get
            {
                if (_demosView == null)
                {
                    _demosView = new PdDemoExamples();
                }
                return _demosView;
            }
        }
        public object CodeSnippetsView
        {
            get
            {
                if (_codeSnippetsView == null)
                {
                    _codeSnippetsView = new PdCodeSnippets();
                }
                return _codeSnippetsView;
            }
        }
        public object TutorialsView
        {
            get
            {
                if (_tutorialsView == null)
                {
                    _tutorialsView = new PdTutorials();
                }
                return _tutorialsView;
            }
        }

        /// <summary>
        /// Page caches filled lazily by the view getters and null until their first read;
        /// SelectedLibrary reads _codeSnippetsView directly, so clearing the code box never creates
        /// that page.
        /// </summary>
        object _homeView, _libsView, _demosView, _codeSnippetsView, _tutorialsView;

        /// <summary>
        /// Loaded once in the constructor; every list below is derived from it, and it is internal
        /// so other classes in the assembly can read it.
        /// </summary>
        internal PackageInfo _packageInfo;

        ProjectInfo _selectedLibrary;
        /// <summary>
        /// Changing the selection invalidates every per-library cache and re-raises the dependent
        /// properties; assigning the current value again does nothing. The first selection moves
        /// both tab indexes from their initial -1 to 0, so the details page opens on its first tab.
        /// </summary>
        public ProjectInfo SelectedLibrary
        {
            get { return _selectedLibrary; }
            set
            {
                if (value != _selectedLibrary)
                {
                    _selectedLibrary = value;
                    OnPropertyChanged(nameof(SelectedLibrary));
                    OnPropertyChanged(nameof(CurrentTitle));
                    OnPropertyChanged(nameof(CurrentContent));
                    if (_currentTab == -1) CurrentTab = 0;
                    if (_currentCodeTab == -1) CurrentCodeTab = 0;
                    // The flag is cleared before the notification, so bindings that read
                    // CurrentExamples or IsCurrentExamplesEmpty during it rebuild for the new
                    // library.
                    _currentExamplesSet = false;
                    OnPropertyChanged(nameof(CurrentExamples));
                    OnPropertyChanged(nameof(CurrentLibContent));
                    OnPropertyChanged(nameof(IsCurrentExamplesEmpty));
                    _currentCodeSnippetsSet = false;
                    OnPropertyChanged(nameof(CurrentCodeSnippets));
                    // Touches the code page only if it already exists, emptying its text box so
                    // code from the previous library does not stay visible.
                    if (_codeSnippetsView != null)
                    {
                        (_codeSnippetsView as PdCodeSnippets).Codebox.Text = "";
                    }
                    // CurrentTopics reopens and parses the new library's topic file on its next
                    // read.
                    _currentTopicsSet = false;
                    // Records the tick count at the moment of selection; the field is internal so
                    // other classes in the assembly can read it.
                    _libSelectStart = Environment.TickCount;
                    OnPropertyChanged(nameof(CurrentTopics));
                }
            }
        }

        public string CurrentTitle
        {
            get
            {
                // A null selection means the home page is showing.
                if (SelectedLibrary == null) return "Homepage";
                else return SelectedLibrary.FullName;
            }
        }

        public object CurrentContent
        {
            get
            {
                if (SelectedLibrary == null) return HomeView;
                else return LibsView;
            }
        }

        public object CurrentLibContent
        {
            get
            {
                // Tab 0 shows demos and tab 1 code snippets; any other value, including the
                // initial -1, selects the tutorials page.
                switch (CurrentTab)
                {
                    case 0: return DemosView;
                    case 1: return CodeSnippetsView;
                    default: return TutorialsView;
                }
            }
        }

        public int CurrentTab
        {
            get
            {
                return _currentTab;
            }
            // There is no equality check, so each assignment raises all three notifications even
            // when the index is unchanged.
            set
            {
                _currentTab = value;
                OnPropertyChanged(nameof(CurrentTab));
                OnPropertyChanged(nameof(CurrentLibContent));
                OnPropertyChanged(nameof(IsCurrentExamplesEmpty));
            }
        }

        public int CurrentCodeTab
        {
            get
            {
                return _currentCodeTab;
            }
            // Raises the same notifications as CurrentTab, including CurrentLibContent.
            set
            {
                _currentCodeTab = value;
                OnPropertyChanged(nameof(CurrentCodeTab));
                OnPropertyChanged(nameof(CurrentLibContent));
                OnPropertyChanged(nameof(IsCurrentExamplesEmpty));
            }
        }

        public bool IsFilteredLibrariesEmpty
        {
            get
            {
                // Reading this builds FilteredLibraries if its cache is stale.
                return FilteredLibraries.Length == 0;
            }
        }

        public bool IsLeftFilteredLibrariesEmpty
        {
            get
            {
                return LeftFilteredLibraries.Length == 0;
            }
        }

        string _rootPath;

        /// <summary>
        /// -1 means no tab has been chosen yet; the SelectedLibrary setter replaces it with 0.
        /// </summary>
        int _currentTab = -1;
        int _currentCodeTab = -1;

        string _searchQuery;
        public string SearchQuery
        {
            get
            {
                return _searchQuery;
            }
            set
            {
                _searchQuery = value;
                // Every search-dependent cache is marked stale before its notification, so the
                // bindings that read it on the notification get the rebuilt list.
                _filteredLibrariesSet = false;
                _leftFilteredLibrariesSet = false;
                OnPropertyChanged(nameof(FilteredLibraries));
                OnPropertyChanged(nameof(IsFilteredLibrariesEmpty));
                _filteredShowcaseExamplesSet = false;
                OnPropertyChanged(nameof(FilteredShowcaseExamples));
                OnPropertyChanged(nameof(IsFilteredShowcaseExamplesEmpty));
                _currentExamplesSet = false;
                OnPropertyChanged(nameof(CurrentExamples));
                _currentTopicsSet = false;
                OnPropertyChanged(nameof(CurrentTopics));
                _currentCodeSnippetsSet = false;
                OnPropertyChanged(nameof(CurrentCodeSnippets));
            }
        }

        string _leftSearchQuery;
        public bool IsLeftSearchQueryEmpty
        {
            get
            {
                // True for both null and an empty string.
                return string.IsNullOrEmpty(_leftSearchQuery);
            }
        }

        public string LeftSearchQuery
        {
            get
            {
                return _leftSearchQuery;
            }
            set
            {
                // Only the left-hand list depends on this query, so only its cache is cleared.
                _leftSearchQuery = value;
                _leftFilteredLibrariesSet = false;
                OnPropertyChanged(nameof(LeftFilteredLibraries));
                OnPropertyChanged(nameof(IsLeftFilteredLibrariesEmpty));
            }
        }

        public ProjectInfo MainProject
        {
            get
            {
                // Requires at least one project; the first entry of Projects is treated as the
                // main one.
                return _packageInfo.Projects[0];
            }
        }

        public ProjectInfo[] Libraries
        {
            get
            {
                // Copies every project except the first into a new array on each read; for
                // example, five projects yield a four-element array holding entries 1 to 4.
                var projects = new ProjectInfo[_packageInfo.Projects.Count - 1];
                _packageInfo.Projects.CopyTo(1, projects, 0, projects.Length);
                return projects;
            }
        }

        /// <summary>
        /// Cache for FilteredLibraries, valid only while _filteredLibrariesSet is true; the flag
        /// starts false, so the first read builds it.
        /// </summary>
        ProjectInfo[] _filteredLibraries;
        bool _filteredLibrariesSet;
        public ProjectInfo[] FilteredLibraries
        {
            get
            {
                if (_filteredLibrariesSet)
                {
                    return _filteredLibraries;
                }
                else
                {
                    var libs = new List<ProjectInfo>();
                    for (int i = 0; i < _packageInfo.Projects.Count; i++)
                    {
                        var p = _packageInfo.Projects[i];
                        // Package entries are skipped. The others match when there is no query or
                        // when FullName contains the query, ignoring case; for example, the query
                        // "grid" matches a FullName containing "DataGrid".
                        if (!p.IsPackage && (string.IsNullOrEmpty(SearchQuery) || p.FullName.IndexOf(SearchQuery, StringComparison.OrdinalIgnoreCase) != -1))
                        {
                            libs.Add(p);
                        }
                    }
                    // The flag stays true until SearchQuery is set again.
                    _filteredLibrariesSet = true;
                    return _filteredLibraries = libs.ToArray();
                }
            }
        }

        ProjectInfo[] _leftFilteredLibraries;
        bool _leftFilteredLibrariesSet;
        /// <summary>
        /// Uses the same filter as FilteredLibraries but is driven by LeftSearchQuery and has its
        /// own cache, so the two lists filter independently.
        /// </summary>
        public ProjectInfo[] LeftFilteredLibraries
        {
            get
            {
                if (_leftFilteredLibrariesSet)
                {
                    return _leftFilteredLibraries;
                }
                else
                {
                    var libs = new List<ProjectInfo>();
                    for (int i = 0; i < _packageInfo.Projects.Count; i++)
                    {
                        var p = _packageInfo.Projects[i];
                        if (!p.IsPackage && (string.IsNullOrEmpty(LeftSearchQuery) || p.FullName.IndexOf(LeftSearchQuery, StringComparison.OrdinalIgnoreCase) != -1))
                        {
                            libs.Add(p);
                        }
                    }
                    _leftFilteredLibrariesSet = true;
                    return _leftFilteredLibraries = libs.ToArray();
                }
            }
        }

        ExampleInfo[] _filteredShowcaseExamples;
        bool _filteredShowcaseExamplesSet;
        public bool IsFilteredShowcaseExamplesEmpty
        {
            get
            {
                return FilteredShowcaseExamples.Length == 0;
            }
        }
        public ExampleInfo[] FilteredShowcaseExamples
        {
            get
            {
                if (_filteredShowcaseExamplesSet)
                {
                    return _filteredShowcaseExamples;
                }
                else
                {
                    var examples = new List<ExampleInfo>();
                    // Records paths already seen, since one example can appear under several keys
                    // of Examples; only its first occurrence is considered.
                    var pathSet = new HashSet<string>();
                    foreach (var pair in _packageInfo.Examples)
                    {
                        foreach (var example in pair.Value)
                        {
                            if (example.IsShowcase && !pathSet.Contains(example.Path))
                            {
                                // The path is recorded before the search test, so a later entry
                                // with the same path is skipped even when the first one did not
                                // match.
                                pathSet.Add(example.Path);
                                // An example matches on its title or its description, ignoring
                                // case.
                                if (string.IsNullOrEmpty(SearchQuery) || example.Title.IndexOf(SearchQuery, StringComparison.OrdinalIgnoreCase) != -1 ||
                                    example.Description.IndexOf(SearchQuery, StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    examples.Add(example);
                                }
                            }
                        }
                    }
                    // Sorted by title with string.CompareTo, which compares using the current
                    // culture.
                    examples.Sort((ExampleInfo x, ExampleInfo y) =>
                    {
                        return x.Title.CompareTo(y.Title);
                    });
                    _filteredShowcaseExamplesSet = true;
                    return _filteredShowcaseExamples = examples.ToArray();
                }
            }
        }

        internal int _libSelectStart;

        /// <summary>
        /// Exactly one argument is taken as the package root; with no arguments or several, the
        /// folder above the application's base directory is used.
        /// </summary>
        public MainWindowViewModel(string[] args)
        {
            if (args.Length == 1)
            {
                _rootPath = args[0];
            }
            else
            {
                _rootPath = AppDomain.CurrentDomain.BaseDirectory + "..";
            }
            _packageInfo = PackageInfo.Load(_rootPath);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Callers in this class pass names explicitly with nameof; CallerMemberName supplies a
        /// name only when the argument is omitted.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Drops everything from the last hyphen on, so "Alpha-Beta-2" gives "Alpha-Beta", and a
        /// name with no hyphen is returned unchanged.
        /// </summary>
        internal static string GetName(ProjectInfo p)
        {
            var projectName = p.Name;

            var lastIndex = projectName.LastIndexOf('-');
            if (lastIndex != -1)
            {
                projectName = projectName.Substring(0, lastIndex);
            }
            return projectName;
        }

        /// <summary>
        /// Turns a PascalCase name into lower-case words joined by hyphens, so "DataGrid" becomes
        /// "data-grid" and "ABC" becomes "a-b-c". Only ASCII capitals A to Z are converted, other
        /// characters are copied, and no hyphen goes before the first character.
        /// </summary>
        internal static string GetUrlName(ProjectInfo p)
        {
            var urlName = new StringBuilder();
            for (int i = 0; i < p.Name.Length; i++)
            {
                var c = p.Name[i];
                if (c >= 'A' && c <= 'Z')
                {
                    if (i > 0)
                    {
                        urlName.Append('-');
                    }
                    urlName.Append(char.ToLowerInvariant(c));
                }
                else
                {
                    urlName.Append(c);
                }
            }
            return urlName.ToString();
        }

        public bool IsCurrentExamplesEmpty
        {
            get
            {
                // Reading this may rebuild CurrentExamples.
                return CurrentExamples.Length == 0;
            }
        }

        ExampleInfo[] _currentExamples;
        bool _currentExamplesSet;
        public ExampleInfo[] CurrentExamples
        {
            get
            {
                if (_currentExamplesSet)
                {
                    return _currentExamples;
                }
                else
                {
                    var examples = new List<ExampleInfo>();
                    var pathSet = new HashSet<string>();
                    foreach (var pair in _packageInfo.Examples)
                    {
                        foreach (var example in pair.Value)
                        {
                            // Requires a selected library. An example is taken only if its
                            // Components list names that library, and examples are deduplicated by
                            // path as in FilteredShowcaseExamples.
                            if (example.Components.Contains(_selectedLibrary.Name) && !pathSet.Contains(example.Path))
                            {
                                pathSet.Add(example.Path);
                                if (string.IsNullOrEmpty(SearchQuery) || example.Title.IndexOf(SearchQuery, StringComparison.OrdinalIgnoreCase) != -1 ||
                                    example.Description.IndexOf(SearchQuery, StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    examples.Add(example);
                                }
                            }
                        }
                    }
                    // Showcase examples come first, then featured examples among those sharing the
                    // same showcase flag, then the rest by title. A showcase example that is not
                    // featured still sorts before a featured one that is not a showcase, because
                    // the showcase test decides whenever both flags differ.
                    examples.Sort((ExampleInfo x, ExampleInfo y) =>
                    {
                        if (x.IsShowcase != y.IsShowcase || x.Featured != y.Featured)
                        {
                            if (x.IsShowcase == y.IsShowcase)
                            {
                                return x.Featured ? -1 : 1;
                            }
                            return x.IsShowcase ? -1 : 1;
                        }
                        return x.Title.CompareTo(y.Title);
                    });
                    _currentExamplesSet = true;
                    return _currentExamples = examples.ToArray();
                }
            }
        }

        CodeSnippetGroupInfo[] _currentCodeSnippets;
        bool _currentCodeSnippetsSet;
        public CodeSnippetGroupInfo[] CurrentCodeSnippets
        {
            get
            {
                if (_currentCodeSnippetsSet)
                {
                    return _currentCodeSnippets;
                }
                else
                {
                    List<CodeSnippetGroupInfo> codeSnippetGroups = new List<CodeSnippetGroupInfo>();
                    var codeSnippetGroupDict = new Dictionary<string, CodeSnippetGroupInfo>();
                    // Snippets are looked up by the selected library's name.
                    _packageInfo.CodeSnippets.TryGetValue(_selectedLibrary.Name, out List<CodeSnippetInfo> codeSnippets);
                    foreach (var codeSnippet in codeSnippets)
                    {
                        // A snippet matches on its title or, when it has one, its description,
                        // ignoring case.
                        if (string.IsNullOrEmpty(SearchQuery) || codeSnippet.Title.IndexOf(SearchQuery, StringComparison.OrdinalIgnoreCase) != -1 ||
                                (codeSnippet.Description != null && codeSnippet.Description.IndexOf(SearchQuery, StringComparison.OrdinalIgnoreCase) != -1))
                        {
                            // A group is created the first time its name is seen, so each group
                            // appears once in the result however many snippets share it.
                            if (!codeSnippetGroupDict.TryGetValue(codeSnippet.Group, out CodeSnippetGroupInfo codeSnippetGroup))
                            {
                                codeSnippetGroup = new CodeSnippetGroupInfo();
                                codeSnippetGroup.Name = codeSnippet.Group;
                                codeSnippetGroupDict[codeSnippet.Group] = codeSnippetGroup;
                                codeSnippetGroups.Add(codeSnippetGroup);
                            }
                            codeSnippetGroup.Children.Add(codeSnippet);
                        }
                    }
                    // Groups are then sorted by name and each group's snippets by title, both with
                    // culture-sensitive CompareTo.
                    codeSnippetGroups.Sort((CodeSnippetGroupInfo x, CodeSnippetGroupInfo y) =>
                    {
                        return x.Name.CompareTo(y.Name);
                    });
                    foreach (var codeSnippetGroup in codeSnippetGroups)
                    {
                        codeSnippetGroup.Children.Sort((CodeSnippetInfo x, CodeSnippetInfo y) =>
                        {
                            return x.Title.CompareTo(y.Title);
                        });
                    }
                    _currentCodeSnippetsSet = true;
                    return _currentCodeSnippets = codeSnippetGroups.ToArray();
                }
            }
        }

        /// <summary>
        /// Prunes in place every topic whose ShouldKeep is false, together with its whole subtree.
        /// Walking from the end keeps RemoveAt from shifting entries not yet visited, and only kept
        /// topics are recursed into.
        /// </summary>
        void CleanTopics(List<TopicInfo> list)
        {
            for (int i = list.Count - 1; i >= 0; i--)
            {
                var topic = list[i];
                if (!topic.ShouldKeep)
                {
                    list.RemoveAt(i);
                }
                else
                {
                    if (topic.Children.Count > 0)
                    {
                        CleanTopics(topic.Children);
                    }
                }
            }
        }

        /// <summary>
        /// Topic tree for the selected library, parsed from its topic file on the first read after
        /// invalidation.
        /// </summary>
        TopicInfo[] _currentTopics;
        bool _currentTopicsSet;
        public TopicInfo[] CurrentTopics
        {
            get
            {
                if (!_currentTopicsSet)
                {
                    // The file is named after the selected library and read from
                    // ReadmeAssets\Topics under the package root, so SelectedLibrary must be set.
                    using (var reader = new StreamReader(_packageInfo.RootPath + "\\ReadmeAssets\\Topics\\" + SelectedLibrary.Name + ".t"))
                    {
                        string line;
                        // indent is the depth of the previous line and parent is its topic, which
                        // becomes the container if the next line is deeper.
                        int indent = 0;
                        TopicInfo parent = null;
                        List<TopicInfo> stack = new List<TopicInfo>();
                        // A synthetic root whose children become the result; the stack holds the
                        // chain of open containers, with the innermost last.
                        stack.Add(new TopicInfo());
                        while ((line = reader.ReadLine()) != null)
                        {
                            // A blank or tabs-only line is no topic.
                            if (string.IsNullOrWhiteSpace(line)) continue;
                            int currIndent = 0;
                            while (line[currIndent] == '\t') currIndent++;
                            var topic = new TopicInfo();
                            // Trim removes tabs from both ends of the line.
                            line = line.Trim('\t');
                            // Text before the first '|' becomes the title, and text after it is
                            // appended to the library's OnlineHelpUrl with a slash. So
                            // "Setup|setup" gives the title "Setup" and the Url OnlineHelpUrl +
                            // "/setup"; a line without '|' leaves Url null.
                            var index = line.IndexOf('|');
                            if (index != -1)
                            {
                                topic.Url = SelectedLibrary.OnlineHelpUrl + "/" + line.Substring(index + 1);
                                topic.Title = line.Substring(0, index);
                            }
                            else
                            {
                                topic.Title = line;
                            }
                            if (currIndent > indent)
                            {
                                // A deeper line makes the previous topic a container by pushing
                                // it.
                                stack.Add(parent);
                            }
                            else if (currIndent < indent)
                            {
                                // Pops containers until no more are open than the new depth, so a
                                // jump of several tabs, which pushed one, pops one. With "A",
                                // "\tB|b", "\t\tC|c", "D", the result is A containing B containing
                                // C, followed by D.
                                while (stack.Count - 1 > currIndent)
                                {
                                    stack.RemoveAt(stack.Count - 1);
                                }
                            }
                            // The topic goes into the innermost open container.
                            stack[stack.Count - 1].Children.Add(topic);
                            parent = topic;
                            indent = currIndent;
                            // With a search active, only linked topics are tested. Every line is
                            // added first, so the stack holds all the ancestors of a matching
                            // topic; a linked topic that does not match stays unmarked and is
                            // pruned below unless a topic under it matches.
                            if (!string.IsNullOrEmpty(SearchQuery) && topic.Url != null
                                && topic.Title.IndexOf(SearchQuery, StringComparison.OrdinalIgnoreCase) != -1)
                            {
                                topic.ShouldKeep = true;
                                // Walks outward from the innermost container and stops at the
                                // first one already kept, because an earlier match has marked its
                                // ancestors.
                                for (int i = stack.Count - 1; i >= 0; i--)
                                {
                                    var stackTopic = stack[i];
                                    if (stackTopic.ShouldKeep) break;
                                    stackTopic.ShouldKeep = true;
                                }
                            }
                        }

                        // Topics are always added while reading, so those with no matching
                        // descendant are pruned only after the whole file has been read.
                        if (!string.IsNullOrEmpty(SearchQuery))
                        {
                            CleanTopics(stack[0].Children);
                        }
                        _currentTopicsSet = true;
                        // The result and its flag last until SearchQuery or SelectedLibrary clears
                        // the flag; with no query, every topic read is kept.
                        _currentTopics = stack[0].Children.ToArray();
                    }
                }
                return _currentTopics;
            }
        }

    }
}
