/*
 * Holds one converted HTML page together with the SBDocument it came from and its bookmark
 * strings.
 */
using System.Collections.Generic;

namespace storybox {
  class HTMLDoc {
    public SBDocument docInfo;
    public string html = "";
    public List<string> bookmarks = new List<string>();
    public HTMLDoc(string htmText, SBDocument doc) {
      html = htmText;
      docInfo = doc;
    }
  }
}
