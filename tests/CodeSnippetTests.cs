/*
 * Checks that a snippet is cut from a sample source file as its header lines, a "..." separator
 * and the marked code without its indentation, with the description from its marker comment.
 * Failures come back in the result's Exception instead of being thrown. Snippets are grouped and
 * sorted by group and title, and a search drops groups with no match. Each call to WriteSnippets
 * makes a new random temp folder, so the tests share no files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using HelpBuilderPro.ClassReference.XmlDoc;
using PackageExplorer.Models;
using Xunit;

namespace PackageExplorer.Tests
{
    public class CodeSnippetTests
    {
        /// <summary>
        /// The header part keeps the file's own "\r\n" while the code lines are joined with
        /// Environment.NewLine, so the expected strings mix both.
        /// </summary>
        static readonly string NL = Environment.NewLine;

        /// <summary>
        /// Writes C# files under CS and VB files under VB, all with "\r\n" line ends, and returns
        /// the folder that GetCodeExample is given.
        /// </summary>
        static string WriteSnippets()
        {
            var dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // Main Code holds a nested Start/End Region pair, and the named region's description
            // follows a comma; "<all>" checks that the description is escaped.
            TestPackage.Put(dir, "CS/ZipFolder.cs", string.Join("\r\n",
                "using System;", "using System.IO;", "", "namespace Samples", "{",
                "    // Example Title : Zip a folder", "    // Example Description : Packs <all> files",
                "    class ZipFolder", "    {", "        static void Main()", "        {",
                "            // Main Code", "            var a = 1;", "            // Start: Inner", "            var b = 2;",
                "            // End Region", "            // End Main Code", "        }",
                "        // Start: Named, The named region", "", "        void Named()", "        {",
                "            // Start: Nested", "            Console.WriteLine();", "            // End Region",
                "        }", "        // End Region", "    }", "}", ""));
            TestPackage.Put(dir, "VB/ZipFolder.vb", string.Join("\r\n",
                "Imports System", "Imports Microsoft.VisualBasic", "", "Namespace Samples",
                "    ' Example Description : Packs files", "    Class ZipFolder", "        Sub Main()",
                "            ' Main Code", "            Dim a = 1", "            ' End Main Code",
                "        End Sub", "    End Class", "End Namespace", ""));
            // "Dim a" has 12 leading spaces and "Dim b" only 8, yet both are expected to come out
            // with none.
            TestPackage.Put(dir, "VB/Module.vb", string.Join("\r\n",
                "Imports System.IO", "Module Tools", "    ' Example Description : Reads", "    Sub Main()", "        ' Main Code",
                "            Dim a = 1", "        Dim b = 2", "  ", "            Dim c = 3", "        ' End Main Code", "    End Sub", "End Module", ""));
            // Has no Example Description marker, which the error test expects C# to reject.
            TestPackage.Put(dir, "CS/NoDescription.cs", string.Join("\r\n",
                "namespace Samples", "{", "    // Main Code", "    var a = 1;", "    // End Main Code", "}", ""));
            return dir;
        }

        [Fact]
        public void GetCodeExample_MainCodeInCSharpAndVb_ComesWithTheUsingLines()
        {
            var dir = WriteSnippets();

            // true picks the CS file and false the VB file of the same name.
            var cs = XmlDocExample.GetCodeExample(dir, "ZipFolder", true);
            Assert.Null(cs.Exception);
            Assert.Equal("Packs &lt;all&gt; files", cs.ExampleDescription);
            // The code loses its 12 spaces of indentation, and the inner Start and End Region
            // marker lines are dropped while "var b = 2;" between them stays.
            Assert.Equal("using System;\r\nusing System.IO;\r\n\r\n...\r\n\r\nvar a = 1;" + NL + "var b = 2;", cs.ExampleCode);

            var vb = XmlDocExample.GetCodeExample(dir, "ZipFolder", false);
            Assert.Null(vb.Exception);
            Assert.Equal("Packs files", vb.ExampleDescription);
            // Only the first Imports line is expected, and VB needs no Example Title marker.
            Assert.Equal("Imports System\r\n\r\n...\r\n\r\nDim a = 1", vb.ExampleCode);

            // No Namespace line, a line indented less than the first and a short blank line.
            var module = XmlDocExample.GetCodeExample(dir, "Module", false);
            Assert.Null(module.Exception);
            Assert.Equal("Imports System.IO\r\n\r\n...\r\n\r\n" + string.Join(NL, "Dim a = 1", "Dim b = 2", "", "Dim c = 3"), module.ExampleCode);
        }

        [Fact]
        public void GetCodeExample_NamedRegion_ComesWholeWithItsOwnDescription()
        {
            // The text after '#' names the region, and its description comes from after the comma
            // on its Start line.
            var named = XmlDocExample.GetCodeExample(WriteSnippets(), "ZipFolder#Named", true);

            Assert.Null(named.Exception);
            Assert.Equal("The named region", named.ExampleDescription);
            // The blank line after the Start marker and the nested marker lines are gone, and
            // Console keeps the 4 spaces it has beyond the region's 8.
            Assert.Equal("using System;\r\nusing System.IO;\r\n\r\n...\r\n\r\n" + string.Join(NL, "void Named()", "{", "    Console.WriteLine();", "}"), named.ExampleCode);
        }

        [Fact]
        public void GetCodeExample_MissingRegionOrCSharpDescription_ComesBackInException()
        {
            var dir = WriteSnippets();

            Assert.Contains("Region 'Missing' not found", XmlDocExample.GetCodeExample(dir, "ZipFolder#Missing", true).Exception.Message);
            Assert.Contains("does not have description", XmlDocExample.GetCodeExample(dir, "NoDescription", true).Exception.Message);
        }

        [Fact]
        public void CurrentCodeSnippets_GroupedAndSorted_AndSearchLeavesOutGroupsWithNoMatch()
        {
            // Puts snippets straight into the CodeSnippets map under "Zip", so no snippet files
            // are read.
            var model = new MainWindowViewModel(new[] { TestPackage.Write() });
            TestPackage.Select(model, "Zip");
            model._packageInfo.CodeSnippets["Zip"] = new List<CodeSnippetInfo>
            {
                new CodeSnippetInfo { Group = "Streams", Title = "Write", Description = "Writes a stream" },
                new CodeSnippetInfo { Group = "Basics", Title = "Zip a folder" },
                new CodeSnippetInfo { Group = "Streams", Title = "Read" },
            };

            var groups = model.CurrentCodeSnippets;
            Assert.Equal(new[] { "Basics", "Streams" }, groups.Select(g => g.Name));
            Assert.Equal(new[] { "Read", "Write" }, groups[1].Children.Select(c => c.Title));

            // Matches case-insensitively on description: "Write" stays through "Writes a stream",
            // while "Read" and the whole Basics group drop out.
            model.SearchQuery = "WRITES";
            Assert.Equal("Write", model.CurrentCodeSnippets.Single().Children.Single().Title);
        }
    }
}
