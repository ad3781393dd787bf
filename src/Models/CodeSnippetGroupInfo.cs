/*
 * Holds a named group of code snippets, starting with an empty list of children.
 */
using System.Collections.Generic;

namespace PackageExplorer.Models {
  internal class CodeSnippetGroupInfo {
    public string Name { get; set; }
    public List<CodeSnippetInfo> Children { get; set; }
    public CodeSnippetGroupInfo() {
      Children = new List<CodeSnippetInfo>();
    }
  }
}
