/*
 * Forms a topic tree: each topic has a URL, a title and a list of child topics.
 */
using System.Collections.Generic;

namespace PackageExplorer.Models {
  internal class TopicInfo {
    public string Url { get; set; }
    public string Title { get; set; }
    public List<TopicInfo> Children { get; set; }
    internal bool ShouldKeep { get; set; }
    public TopicInfo() {
      Children = new List<TopicInfo>();
    }
  }
}
