/*
 * Turns a parsed RTF document tree into an XHTML page and a matching CSS style sheet. RTF2HTML
 * walks the tree twice. BuildStylesFromGroup first collapses each run of paragraph control words
 * into a deduplicated CSSSTyle and writes that style's index into the starting section's Value.
 * BuildFromGroup then sends every section through sectionToTag, which reads those indexes back as
 * "sb<N>" div classes. Inline formats are tracked in open flags and in the ordered
 * mFormatOrderList, so tags can be closed and reopened around paragraph divs. ReplaceMarkers then
 * rewrites bracket markers into HTML, and StyleSheet or InlineCSS read the styles list filled
 * during conversion; only endParagraph is reset per conversion.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;


namespace storybox {
  class HTMLConverter {
    /// <summary>
    /// Style each BuildStyle run starts from, so paragraph formatting carries into the next
    /// paragraph until a \pard replaces it with a blank style.
    /// </summary>
    private CSSSTyle mActiveStyle;
    /// <summary>
    /// Deduplicated paragraph styles. A style's name is the list count at the moment it is added,
    /// so the name equals its index and sectionToTag can parse it back to index this list.
    /// </summary>
    private List<CSSSTyle> styles = new List<CSSSTyle>();
    /// <summary>
    /// Kinds of inline formatting stacked in mFormatOrderList; the open, close and pop helpers emit
    /// tags only for Bold, Italic, Underline, Strike and Center.
    /// </summary>
    private enum HTMLFormatType {
      Bold,
      Italic,
      Underline,
      Strike,
      OrderedList,
      UnorderedList,
      Center
    };

    /// <summary>
    /// Formats in the order they were opened; closing walks it from the end so tags nest. Each
    /// format appears at most once because every add first checks IndexOf.
    /// </summary>
    private List<HTMLFormatType> mFormatOrderList = new List<HTMLFormatType>();

    /// <summary>
    /// Mirrors whether each inline format is on; \par and \parbr use these flags to close and
    /// reopen tags around the div boundary they emit.
    /// </summary>
    private bool boldOpen      = false;
    private bool italicOpen    = false;
    private bool underlineOpen = false;
    private bool strikeOpen    = false;
    /// <summary>
    /// Set by \pndec and \pnlvlblt, and cleared by the next \pard, which then writes the closing
    /// list and div tags.
    /// </summary>
    private bool orderedListOpen = false;
    private bool unorderedListOpen = false;
    /// <summary>
    /// True while the current paragraph's style is centered, telling paragraph breaks whether a
    /// &lt;center&gt; may need closing.
    /// </summary>
    private bool centerOpen = false;
    /// <summary>
    /// False until the first paragraph div is written; after that each paragraph word closes the
    /// previous div before opening the next.
    /// </summary>
    private bool endParagraph = false;
    // A \uN character is followed by one fallback character for readers that lack it.
    private bool skipUnicodeFallback = false;
    /// <summary>
    /// Index into styles of the paragraph being written, starting at 0; paragraph words index
    /// styles with it, so styles must hold that entry when they are converted.
    /// </summary>
    private int currentStyle;

    /// <summary>
    /// Rule for the span that ReplaceMarkers makes from [ri] or [RI] markers; InlineCSS writes the
    /// same declarations inline.
    /// </summary>
    private string RaisedInitialStyle() 
    {
      string outStyle = "span.ri {\r\n\t" +
                        "font-size:150%;\r\n\t" +
                        "font-weight: bold;\r\n" +
                        "}\r\n";

      return outStyle;
    }

    /// <summary>
    /// Rule for the sb_block div that RTF2HTML wraps the whole body in: left-to-right, normal
    /// style, zero margins, two-line orphan and widow limits.
    /// </summary>
    private string BlockStyle() {
      string outStyle = ".sb_block {\r\n";
      outStyle += "\tdirection: ltr;\r\n";
      outStyle += "\tdisplay: block;\r\n";
      outStyle += "\tfont-style: normal;\r\n";
      outStyle += "\tmargin-bottom: 0;\r\n";
      outStyle += "\tmargin-top: 0;\r\n";
      outStyle += "\tmargin-left: 0;\r\n";
      outStyle += "\tmargin-right: 0;\r\n";
      outStyle += "\torphans: 2;\r\n";
      outStyle += "\twidows: 2;\r\n";
      outStyle += "\t}\r\n";
      return outStyle;
    }

    /// <summary>
    /// Builds a fixed centered style named "bul" with 1.5 top and bottom margins and returns its
    /// text; it is not added to styles.
    /// </summary>
    private string BulletStyle() {
      CSSSTyle style = new CSSSTyle();
      style.name = "bul";
      style.alignment = "center";
      style.topMargin = (float)1.5;
      style.bottomMargin = (float)1.5;
      return style.Style;
    }

    /// <summary>
    /// Joins the namespace line, block rule, bullet rule, every collected style via
    /// StyleString(kindleFix, centerFix) and the ri rule. Since styles fills during RTF2HTML,
    /// calling this first leaves out the paragraph classes.
    /// </summary>
    public string StyleSheet(bool kindleFix, bool centerFix=true) {
        StringBuilder sb = new StringBuilder();
        sb.Append("@namespace h \"http://www.w3.org/1999/xhtml\";\r\n");
        sb.Append(BlockStyle());
        sb.Append(BulletStyle());
        foreach(CSSSTyle style in styles) {
          sb.Append(style.StyleString(kindleFix, centerFix));
        }
        sb.Append(RaisedInitialStyle());
        return sb.ToString();
    }

    /// <summary>
    /// Title and style sheet name go into the header as given, without escaping.
    /// </summary>
    public string RTF2HTML(RTFDocument rtfd, string styleSheetName, string title) {
      endParagraph = false;
      RTFGroup root = rtfd.Root;

      StringBuilder sb = new StringBuilder();
      sb.Append("<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"no\"?>\r\n");
      sb.Append("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.1//EN\" ");
      sb.Append("\"http://www.w3.org/TR/xhtml11/DTD/xhtml11.dtd\">\r\n");
      sb.Append("<html xmlns=\"http://www.w3.org/1999/xhtml\">\r\n");
      sb.Append("<head>\r\n");
      sb.Append("<title>" + title + "</title>");
      sb.Append("<link href=\"" + styleSheetName + "\" rel=\"stylesheet\" type=\"text/css\"/>\r\n");
      sb.Append("</head>\r\n<body>\r\n");
      sb.Append("<div class=\"sb_block\">\r\n");

      // Styles must be built first, because the content pass reads each paragraph's style index
      // from the section Values this pass writes.
      BuildStylesFromGroup(root);
      BuildFromGroup(root, sb);
      sb.Append("</div>\r\n");
      sb.Append("</div>\r\n");
      sb.Append("</body>\r\n");
      sb.Append("</html>");

      string rval = sb.ToString();
      // Marker replacement works on the finished text, so bracket markers typed in the document
      // become links, tables and spans.
      rval = ReplaceMarkers(rval);

      return rval;
    }
    /// <summary>
    /// Rewrites each class="sb&lt;name&gt;" into that style's inline declarations and class="ri"
    /// into its fixed declarations. The match includes the closing quote, so class="sb1" does not
    /// also hit class="sb10".
    /// </summary>
    public string InlineCSS(string html) {
      string outhtml = html;
      outhtml = outhtml.Replace("class=\"ri\"","style=\"font-size:150%; font-weight: bold; \"");
      foreach(CSSSTyle style in styles) {
        outhtml = outhtml.Replace("class=\"sb" + style.name + "\"",
          "style=\"" + style.ToInlineString(false, true) +"\"");
      }
      return outhtml; 
    }

    /// <summary>
    /// Escapes only the two angle brackets; ampersands are left as they are.
    /// </summary>
    private string ReplaceAngleBrackets(string text) {
      string rval = text.Replace("<","&lt;");
      rval = rval.Replace(">","&gt;");
      return rval;
    }

    /// <summary>
    /// When set, ReplaceMarkers drops each &lt;strike&gt;...&lt;/strike&gt; span, tags and text
    /// together.
    /// </summary>
    public bool ExcludeStrikeoutText { get; set; }

    public bool DoubleLineBreaks { get; set; }
    /// <summary>
    /// When set, centered paragraphs also get &lt;center&gt; tags inside their div; otherwise only
    /// the style's CSS alignment applies.
    /// </summary>
    public bool UseCenterTags { get; set; }

    /// <summary>
    /// Runs several passes in sequence, each rebuilding the text. A pass copies text up to a
    /// marker, emits the replacement and resumes after the closing marker, with nLastPos marking
    /// where copying restarts. On an unclosed marker it shows a message box, stops that pass and
    /// copies the rest unchanged.
    /// </summary>
    private string ReplaceMarkers(string html) {
      StringBuilder sb = new StringBuilder();

      string replacementstr;
      if(DoubleLineBreaks)
        replacementstr = html.Replace("[br]","");
      else
        replacementstr = html.Replace("[br]","");
      replacementstr = replacementstr.Replace("[br1]","");
      // Quotes in the text were already turned into entities by sectionToTag, so this restores a
      // plain quote that the [url="..."] pass can find.
      replacementstr = replacementstr.Replace("[url=&#8220;", "[url=\"");
      // Format toggles with no text between them leave empty tag pairs, which are removed here.
      replacementstr = replacementstr.Replace("<b></b>","");
      replacementstr = replacementstr.Replace("<i></i>","");
      replacementstr = replacementstr.Replace("<u></u>","");
      replacementstr = replacementstr.Replace("<strike></strike>","");
			// Both letter cases of the ri marker become the span styled by RaisedInitialStyle.
			replacementstr = replacementstr.Replace("[ri]","<span class=\"ri\">");
			replacementstr = replacementstr.Replace("[/ri]","</span>");
			replacementstr = replacementstr.Replace("[RI]","<span class=\"ri\">");
			replacementstr = replacementstr.Replace("[/RI]","</span>");

      int nPos = 0;
      int nLastPos = 0;
      int nClosePos = 0;

      // For "a[email]x@y[/email]b": nPos is 1, then 8 after skipping the marker, nClosePos is 11,
      // the address is "x@y", and nLastPos becomes 19, so "b" is copied by the final append.
      while((nPos = replacementstr.IndexOf("[email]", nLastPos)) >= 0) {
        // IndexOf searches from nPos, so it returns -1 or a position after the opening marker; -1
        // is the unclosed case.
        if((nClosePos = replacementstr.IndexOf("[/email]", nPos)) > nPos) {
          sb.Append(replacementstr.Substring(nLastPos, nPos - nLastPos));
          // Seven is the length of "[email]"; the eight below is the length of "[/email]".
          nPos += 7;
          string email = replacementstr.Substring(nPos, nClosePos - nPos);
          sb.Append("<a href=\"mailto:" +  email + "\">" + 
              replacementstr.Substring(nPos, nClosePos - nPos) + "</a>");
          nLastPos = 8 + nClosePos;
        }
        else {
          // Unmatched closing email tag!
          Program.appForm.ShowMessageBox(null, 
            "A [email] tag is not closed properly with [/email]", 
            "ePub Export Error", 
            MessageBoxButtons.OK);
          break;
        }
      }
      // Copies everything after the last replaced marker, or the whole text when there were none.
      sb.Append(replacementstr.Substring(nLastPos, replacementstr.Length-nLastPos));
      // Eliminate all strike out text
      if (ExcludeStrikeoutText) {
        replacementstr = sb.ToString();
        sb = new StringBuilder();

        nPos = 0;
        nLastPos = 0;
        nClosePos = 0;

        // Text from each <strike> up to the next </strike> is skipped; 9 is the length of
        // "</strike>".
        while((nPos = replacementstr.IndexOf("<strike>", nLastPos)) >= 0) {
          if((nClosePos = replacementstr.IndexOf("</strike>", nPos)) > nPos) {
            sb.Append(replacementstr.Substring(nLastPos, nPos - nLastPos));
            nLastPos = 9 + nClosePos;
          }
          else {
            // Unmatched closing strike tag!
            Program.appForm.ShowMessageBox(null, 
              "A [url] tag is not closed properly with [/url]", 
              "ePub Export Error", 
              MessageBoxButtons.OK);
            break;
          }
        }
        sb.Append(replacementstr.Substring(nLastPos, replacementstr.Length-nLastPos));
      }

      // Look for all [url]...[/url]
      replacementstr = sb.ToString();
      sb = new StringBuilder();

      nPos = 0;
      nLastPos = 0;
      nClosePos = 0;

      while((nPos = replacementstr.IndexOf("[url]", nLastPos)) >= 0) {
        if((nClosePos = replacementstr.IndexOf("[/url]", nPos)) > nPos) {
          sb.Append(replacementstr.Substring(nLastPos, nPos - nLastPos));
          nPos += 5;
          string url = replacementstr.Substring(nPos, nClosePos - nPos);
          if(url.ToLower().Contains("http://") == false && url.ToLower().Contains("https://") == false) {
            url = "http://" + url;
          }
          sb.Append("<a href=\"" +  url + "\">" + 
              replacementstr.Substring(nPos, nClosePos - nPos) + "</a>");
          nLastPos = 6 + nClosePos;
        }
        else {
          // Unmatched closing url tag!
          Program.appForm.ShowMessageBox(null, 
            "A [url] tag is not closed properly with [/url]", 
            "ePub Export Error", 
            MessageBoxButtons.OK);
          break;
        }
      }
      sb.Append(replacementstr.Substring(nLastPos, replacementstr.Length-nLastPos));

      replacementstr = sb.ToString();
      sb = new StringBuilder();

      nPos = 0;
      nLastPos = 0;
      nClosePos = 0;
      // Both curly quote entities are normalized to a plain quote at the start of a [url= marker.
      replacementstr = replacementstr.Replace("[url=&#8220;", "[url=\"");
      replacementstr = replacementstr.Replace("[url=&#8221;", "[url=\"");



      // Handles [url="target"]text[/url]. The target ends at "\"]" or, failing that, at "&#8221;]"
      // when the closing quote became an entity (8 characters); the link text is found in a second
      // step below.
      while((nPos = replacementstr.IndexOf("[url=\"", nLastPos)) >= 0) {
        if((nClosePos = replacementstr.IndexOf("\"]", nPos)) > nPos) {
          sb.Append(replacementstr.Substring(nLastPos, nPos - nLastPos));
          // Six is the length of "[url=\"".
          nPos += 6;
          string url = replacementstr.Substring(nPos, nClosePos - nPos);
          if(url.ToLower().Contains("http://") == false && url.ToLower().Contains("https://") == false) {
            url = "http://" + url;
          }
          sb.Append("<a href=\"" +  url + "\">");
          nLastPos = 2 + nClosePos;
        }
        else if((nClosePos = replacementstr.IndexOf("&#8221;]", nPos)) > nPos) {
          sb.Append(replacementstr.Substring(nLastPos, nPos - nLastPos));
          nPos += 6;
          string url = replacementstr.Substring(nPos, nClosePos - nPos);
          if(url.ToLower().Contains("http://") == false && url.ToLower().Contains("https://") == false) {
            url = "http://" + url;
          }
          sb.Append("<a href=\"" +  url + "\">");
          nLastPos = 8 + nClosePos;
        }
        else {
          // Unmatched opening url tag!
          Program.appForm.ShowMessageBox(null, 
            "A [url=\"\"] tag is not properly formed", 
            "ePub Export Error", 
            MessageBoxButtons.OK);
          break;
        }
        // The closing marker must come strictly after the target, so a [/url] directly after it
        // counts as missing and stops the pass.
        if((nClosePos = replacementstr.IndexOf("[/url]", nLastPos)) > nLastPos) {
          string urldata = replacementstr.Substring(nLastPos, nClosePos-nLastPos);
          sb.Append(urldata + "</a>");
          nLastPos = 6 + nClosePos;
        }
        else {
          // Unmatched closing url tag!
          Program.appForm.ShowMessageBox(null, 
            "A [url] tag is not closed properly with [/url]", 
            "ePub Export Error", 
            MessageBoxButtons.OK);
          break;
        }
      }
      sb.Append(replacementstr.Substring(nLastPos, replacementstr.Length-nLastPos));

      // Table markers map one to one onto tags; nesting and pairing are not checked.
      sb = sb.Replace("[table]","<table>");
      sb = sb.Replace("[/table]","</table>");
      sb = sb.Replace("[tr]","<tr>");
      sb = sb.Replace("[/tr]","</tr>");
      sb = sb.Replace("[td]","<td>");
      sb = sb.Replace("[/td]","</td>");

      return sb.ToString();
    }

    /// <summary>
    /// Only NORMAL_GROUP groups are scanned, recursing into nested groups. When a paragraph word
    /// appears, BuildStyle consumes the style run and returns where it stopped, and the loop
    /// resumes after that section.
    /// </summary>
    private void BuildStylesFromGroup(RTFGroup group) {
      for(int x = 0; x < group.SectionCount; x++) {
        RTFSection section = group.Section(x);
        switch(group.GroupType) {
          case RTFGroup.EGroupType.NORMAL_GROUP:
            if(section.IsGroupMarker) {
              BuildStylesFromGroup(group.Group(section.GroupID));
            }
            else if(ChangesStyle(section.Name)) {
              x = BuildStyle(group, x);
            }
          break;
        }
      }
    }

    /// <summary>
    /// Paragraph-level control words that start a style run: resets, breaks, first-line indent, the
    /// four alignments and font size.
    /// </summary>
    private bool ChangesStyle(string sectionName) {
      switch(sectionName) {
        case "\\pard":
        case "\\par":
        case "\\fi":
        case "\\qc":
        case "\\ql":
        case "\\qj":
        case "\\qr":
        case "\\fs":
          return true;
        default:
          return false;
      }
    }

    /// <summary>
    /// Applies control words to a style copied from mActiveStyle until a text section ends the run,
    /// deduplicates the style and writes its name into the Value of the section at index. For
    /// "\pard\qc\fs28 Hello" the style is blank, centered and sized, the scan stops at "Hello", and
    /// as the first style it is named "0" on the \pard.
    /// </summary>
    private int BuildStyle(RTFGroup group, int index) {
      CSSSTyle style = new CSSSTyle(mActiveStyle);
      int next = index;
      bool lastTag = false;

      for(next = index; next < group.SectionCount; next++) {
        RTFSection section = group.Section(next);
        switch(section.Name) {
          case "\\pard": {
            style = new CSSSTyle();
            // Moving index to the latest \pard puts the style name on the reset closest to the
            // text.
            if(next != index) {
              index = next;
            }
            break;
          }
          case "\\par": {
            lastTag = true;
            break;
          }
          case "\\fi": {
            style.firstLineIndent = section.Value;
            break;
          }
          case "\\qc": {
            style.alignment = "center";
            break;
          }
          case "\\ql": {
            style.alignment = "left";
            break;
          }
          case "\\qj": {
            style.alignment = "justify";
            break;
          }
          case "\\qr": {
            style.alignment = "right";
            break;
          }
          case "\\fs": {
            style.fontSize = section.Value;
            break;
          }
        }
        // Only text sections (empty Name) can end the run; control words keep accumulating.
        if(section.Name == "") {
          // Groups of other types, such as tables or pictures, are skipped without ending the run.
          if(section.IsGroupMarker && (group.Group(section.GroupID).GroupType != RTFGroup.EGroupType.NORMAL_GROUP)) {
            // A group that doesn't change a style shouldn't break a style
          }
          else {
            if(lastTag && (section.Display == "\n")) {
              // Cases of {\par}\n should not break a style
              lastTag = false;
            }
            else {
              lastTag = false;
              break;
            }
          }
        }
      }
      // At this point, we've reached the end of our Style, so we need to get a name for it
      // We check to see if it's equal to an existing style. If so, this style uses that. If
      // not, we add it, using the next index.
      mActiveStyle = style;
      for(int x = 0; x < styles.Count; x++) {
        CSSSTyle curStyle = styles[x];
        // Matching uses CSSSTyle.Equals, so an identical paragraph format reuses the existing
        // name.
        if(curStyle.Equals(style)) {
          group.Section(index).Value = curStyle.name;
          return next;
        }
      }
      // Named by the count before adding, so the first style is "0", the second "1", and names
      // stay equal to indexes.
      style.name = styles.Count.ToString();
      group.Section(index).Value = style.name;
      styles.Add(style);
      return next;
    }

    /// <summary>
    /// Same deduplication as BuildStyle for outside callers; the incoming style is renamed and
    /// stored only when no equal style exists.
    /// </summary>
    public string AddStyle(CSSSTyle style) {
      for(int x = 0; x < styles.Count; x++) {
        CSSSTyle curStyle = styles[x];
        if(curStyle.Equals(style)) {
          return curStyle.name;
        }
      }
      style.name = styles.Count.ToString();
      styles.Add(style);
      return style.name;
    }
    /// <summary>
    /// Indexes past the end of styles are ignored.
    /// </summary>
    public void GenerateListStyle(int baseStyleIndex) {
      if(baseStyleIndex < styles.Count) {
        styles[baseStyleIndex].generateListStyle = true;
      }
    }

    /// <summary>
    /// Font and color table sections are skipped one by one, picture and ignorable groups are
    /// dropped whole, and a \pntext group only writes &lt;li&gt; while a list is open. lastLine
    /// turns a \par with no text since the previous \par into \parbr; for "\par\par" the second
    /// becomes \parbr, which writes a non-breaking space. The rename is stored on the section
    /// itself.
    /// </summary>
    private void BuildFromGroup(RTFGroup group, StringBuilder sb) {
      bool lastLine = true;
      for(int x = 0; x < group.SectionCount; x++) {
        RTFSection section = group.Section(x);
        switch(group.GroupType) {
          case RTFGroup.EGroupType.FONT_TABLE:
            continue;
          case RTFGroup.EGroupType.COLOR_TABLE:
            continue;
          case RTFGroup.EGroupType.PICTURE_GROUP:
            return;
          case RTFGroup.EGroupType.IGNORABLE:
            // {\* ...} groups, such as the generator's name, are not part of the text.
            return;
          case RTFGroup.EGroupType.PLAIN_TEXT:
            if(orderedListOpen || unorderedListOpen) {
              sb.Append("<li>");
              return; // Short cut here, all pntext is ignored, except for establishing lists
            }
            continue;
        }
        if(group.SectionCount > 0) {
          // List-number text groups are dropped: \pntxtb sections one by one, \pntxta groups at
          // once.
          if(group.Section(0).Name == "\\pntxtb") {
            continue;
          }
          else if(group.Section(0).Name == "\\pntxta") {
            // In this case, we assume that the list always starts on a new
            // line and thus needs to be bracketed by <ol> tags.
            // NOTE: This may not always be the case since part of a list
            // may exist on a single page. In that case, we need to pass
            // a flag to our conversion function
            return;
          }
        }

        // Nested groups are converted recursively and do not change lastLine, which is local to
        // each group.
        if(section.IsGroupMarker) {
          BuildFromGroup(group.Group(section.GroupID), sb);
          continue;
        }
        if(!lastLine && section.Name == "\\par") {
          section.Name = "\\parbr";
        }
        else if(section.Name == "\\par") {
          lastLine = false;
        }
        else if(section.Name == "") {
          lastLine = true;
        }
        sb.Append(sectionToTag(section));
      }
    }

    /// <summary>
    /// Closing tags for every stacked format, newest first; FormatOpenString gives the matching
    /// openings oldest first.
    /// </summary>
    private string FormatCloseString() {
      string sb = "";
      string curFormat;
      for(int x = mFormatOrderList.Count-1;x >= 0; x--) {
        switch(mFormatOrderList[x]) {
          case HTMLFormatType.Bold:
            curFormat = "</b>";
            break;
          case HTMLFormatType.Italic:
            curFormat = "</i>";
            break;
          case HTMLFormatType.Underline:
            curFormat = "</u>";
            break;
          case HTMLFormatType.Strike:
            curFormat = "</strike>";
            break;
          case HTMLFormatType.Center:
            curFormat = "</center>";
            break;
          default:
            continue;
        }
        sb += curFormat;
      }
      return sb;
    }

    private string FormatOpenString() {
      string sb = "";
      string curFormat;
      for(int x = 0; x < mFormatOrderList.Count;x++) {
        switch(mFormatOrderList[x]) {
          case HTMLFormatType.Bold:
            curFormat = "<b>";
            break;
          case HTMLFormatType.Italic:
            curFormat = "<i>";
            break;
          case HTMLFormatType.Underline:
            curFormat = "<u>";
            break;
          case HTMLFormatType.Strike:
            curFormat = "<strike>";
            break;
          case HTMLFormatType.Center:
            curFormat = "<center>";
            break;
          default:
            continue;
        }
        sb += curFormat;
      }
      return sb;
    }

    /// <summary>
    /// Closes formats from the newest down to fmtType, closes fmtType, removes it and reopens the
    /// rest. With [Bold, Italic], popping Bold returns "&lt;/i&gt;&lt;/b&gt;&lt;i&gt;" and leaves
    /// [Italic]. If fmtType is not stacked, index ends at -1 and is set to 0, so every stacked
    /// format is closed and reopened.
    /// </summary>
    private string PopFormat(HTMLFormatType fmtType) {
      int index=mFormatOrderList.Count-1;
      HTMLFormatType curElement;
      string popString="";

      // Close all tags until we get to fmtType
      for(;index>=0;index--) {
        if(mFormatOrderList[index] == fmtType) {
          break;
        }
        curElement = mFormatOrderList[index];
        switch(curElement) {
          case HTMLFormatType.Bold:
            popString += "</b>";
            break;
          case HTMLFormatType.Italic:
            popString += "</i>";
            break;
          case HTMLFormatType.Underline:
            popString += "</u>";
            break;
          case HTMLFormatType.Strike:
            popString += "</strike>";
            break;
          case HTMLFormatType.Center:
            popString += "</center>";
            break;
        }
      }
      // Close the format itself
      if(index >= 0) {
        switch(fmtType) {
          case HTMLFormatType.Bold:
            popString += "</b>";
            break;
          case HTMLFormatType.Italic:
            popString += "</i>";
            break;
          case HTMLFormatType.Underline:
            popString += "</u>";
            break;
          case HTMLFormatType.Strike:
            popString += "</strike>";
            break;
          case HTMLFormatType.Center:
            popString += "</center>";
            break;
        }
        // remove the format from the list
        mFormatOrderList.RemoveAt(index);
      }
      else {
        index = 0;
      }
      // Restore the other closed tags (start at index because we removed the closed entry)
      for(;index<mFormatOrderList.Count;index++) {
        curElement = mFormatOrderList[index];
        switch(curElement) {
          case HTMLFormatType.Bold:
            popString += "<b>";
            break;
          case HTMLFormatType.Italic:
            popString += "<i>";
            break;
          case HTMLFormatType.Underline:
            popString += "<u>";
            break;
          case HTMLFormatType.Strike:
            popString += "<strike>";
            break;
          case HTMLFormatType.Center:
            popString += "<center>";
            break;
        }
      }
      return popString;
    }

    /// <summary>
    /// Returns the markup for one section. Paragraph words close the previous div and open one with
    /// class sb&lt;currentStyle&gt;, switching currentStyle when the section carries a style name.
    /// Inline words update the open flags and mFormatOrderList, and text is escaped.
    /// </summary>
    private string sectionToTag(RTFSection section) {
      bool newParagraphCentering = false;
      bool endParagraphCentering = false;
      HTMLFormatType fmt;

      switch(section.Name) {
        case "\\rtf":
          return ""; // Printing this breaks Kindle
        case "\\pard":
          // A non-empty Value is a style name written by BuildStyle; an empty one means style 0.
          if(section.Value.Length > 0) {
            if((styles[currentStyle].alignment == "center") && (centerOpen)) {
              endParagraphCentering = true;
            }
            // Style names are decimal indexes, so they convert straight back into an index into
            // styles.
            currentStyle = Convert.ToInt32(section.Value);
            if(styles[currentStyle].alignment == "center") {
              newParagraphCentering = true;
              centerOpen = true;
            }
            else {
              centerOpen = false;
            }
          }
          else {
            if((styles[currentStyle].alignment == "center") && (centerOpen)) {
              endParagraphCentering = true;
            }
            currentStyle = 0;
            if(styles[currentStyle].alignment == "center") {
              newParagraphCentering = true;
              centerOpen = true;
            }
            else {
              centerOpen = false;
            }
          }
          // Reaching a paragraph reset ends any open list, so its list and wrapper div are closed
          // first.
          string innerMargin = "";
          if(orderedListOpen) {
            innerMargin = "</ol></div>";
            orderedListOpen = false;
          }
          if(unorderedListOpen) {
            innerMargin = "</ul></div>";
            unorderedListOpen = false;
          }
          // The first paragraph only opens its div, since there is no previous one to close.
          if(!endParagraph) {
            endParagraph = true;
            return innerMargin + "<div class=\"sb" + currentStyle + "\">" + ((newParagraphCentering&&UseCenterTags) ? "<center>" : "");
          }
          else {
            string lineout = innerMargin + ((endParagraphCentering && UseCenterTags)?"</center>":"") + 
              "</div>\r\n" +
              "<div class=\"sb" + currentStyle + "\">" + ((newParagraphCentering && UseCenterTags)?"<center>":"");
            // Each stacked bold, italic, underline or strike format is closed before the div break
            // and reopened after it.
            for(int x = (mFormatOrderList.Count-1); x>=0; x--) {
              fmt = mFormatOrderList[x];
              if(fmt == HTMLFormatType.Bold) {
                lineout = "</b>" + lineout + "<b>";
              }
              else if(HTMLFormatType.Italic == fmt) {
                lineout = "</i>" + lineout + "<i>";
              }
              else if(HTMLFormatType.Underline == fmt) {
                lineout = "</u>" + lineout + "<u>";
              }
              else if(HTMLFormatType.Strike == fmt) {
                lineout = "</strike>" + lineout + "<strike>";
              }
            }
            return lineout;
          }
        // Same style switch as \pard, but the break writes a non-breaking space first, so the
        // empty paragraph still has content. Inline tags are closed and reopened using the open
        // flags, not the stack.
        case "\\parbr":
          if(section.Value.Length > 0) {
            if((styles[currentStyle].alignment == "center") && (centerOpen)) {
              endParagraphCentering = true;
            }
            currentStyle = Convert.ToInt32(section.Value);
            if(styles[currentStyle].alignment == "center") {
              newParagraphCentering = true;
              centerOpen = true;
            }
            else {
              centerOpen = false;
            }
          }
          if(endParagraph) {
            string rval = "&nbsp;" + ((endParagraphCentering && UseCenterTags)?"</center>":"") + "</div>\r\n" +
              "<div class=\"sb" + currentStyle + "\">" + ((endParagraphCentering && UseCenterTags)?"<center>":"");
            if(UseCenterTags && centerOpen && (!newParagraphCentering) && (!endParagraphCentering)) {
              rval = "</center>" + rval + "<center>";
            }
            // Inside a list the break becomes only an item end; the next <li> comes from a \pntext
            // group or a B7 escape.
            if(unorderedListOpen || orderedListOpen) {
              rval = "</li>\r\n";
            }
            if(boldOpen) {
              rval = "</b>" + rval + "<b>";
            }
            if(italicOpen) {
              rval = "</i>" + rval + "<i>";
            }
            if(underlineOpen) {
              rval = "</u>" + rval + "<u>";
            }
            if(strikeOpen) {
              rval = "</strike>" + rval + "<strike>";
            }
            return rval;
          }
          else {          
            endParagraph = true;
            return "<div class=\"sb" + currentStyle + "\">";
          }
        // A \par starting a style run carries a style name, so the new div uses that style.
        case "\\par":
          if(section.Value.Length > 0) {
            if((styles[currentStyle].alignment == "center") && (centerOpen)) {
              endParagraphCentering = true;
            }
            currentStyle = Convert.ToInt32(section.Value);
            if(styles[currentStyle].alignment == "center") {
              newParagraphCentering = true;
              centerOpen = true;
            }
            else {
              centerOpen = false;
            }
          }
          if(endParagraph) {
            string rval = ((endParagraphCentering && UseCenterTags)?"</center>":"") + "</div>\r\n" +
              "<div class=\"sb" + currentStyle + "\">"  + ((endParagraphCentering && UseCenterTags)?"<center>":"");
            if(centerOpen && UseCenterTags && (!newParagraphCentering) && (!endParagraphCentering)) {
              rval = "</center>" + rval + "<center>";
            }
            if(unorderedListOpen || orderedListOpen) {
              rval = "</li>\r\n";
            }
            if(boldOpen) {
              rval = "</b>" + rval + "<b>";
            }
            if(italicOpen) {
              rval = "</i>" + rval + "<i>";
            }
            if(underlineOpen) {
              rval = "</u>" + rval + "<u>";
            }
            if(strikeOpen) {
              rval = "</strike>" + rval + "<strike>";
            }
            return rval;
          }
          else {          
            endParagraph = true;
            return "<div class=\"sb" + currentStyle + "\">";
          }
        case "\\i":
          // A value of "0" ends italic; any other value, including none, starts it. The same rule
          // applies to \b and \strike.
          if(section.Value=="0") {
            italicOpen = false;
            return PopFormat(HTMLFormatType.Italic);
          }
          else {
            if(mFormatOrderList.IndexOf(HTMLFormatType.Italic) == -1) {
              mFormatOrderList.Add(HTMLFormatType.Italic);
            }
            italicOpen = true;
            return "<i>";
          }
        case "\\b":
          if(section.Value == "0") {
            boldOpen = false;
            return PopFormat(HTMLFormatType.Bold);
          }
          else {
            if(mFormatOrderList.IndexOf(HTMLFormatType.Bold) == -1) {
              mFormatOrderList.Add(HTMLFormatType.Bold);
            }
            boldOpen = true;
            return "<b>";
          }
        case "\\ul":
          if(mFormatOrderList.IndexOf(HTMLFormatType.Underline) == -1) {
            mFormatOrderList.Add(HTMLFormatType.Underline);
          }
          underlineOpen = true;
          return "<u>";
        case "\\ulnone":
          underlineOpen = false;
          return PopFormat(HTMLFormatType.Underline);
        case "\\strike":
          if(section.Value == "0") {
            strikeOpen = false;
            return PopFormat(HTMLFormatType.Strike);
          }
          else {
            if(mFormatOrderList.IndexOf(HTMLFormatType.Strike) == -1) {
              mFormatOrderList.Add(HTMLFormatType.Strike);
            }
            strikeOpen = true;
            return "<strike>";
          }
        case "\\page":
          return "";
        case "\\emdash":
          return "&#x2014;"; 
        case "\\endash":
          return "&#x2013;";
        case "\\ldblquote":
          return "&#8220;";
        case "\\rdblquote":
          return "&#8221;";
        case "\\lquote":
          return "&#8216;";
        case "\\rquote":
          return "&#8217;";
        case "\\'":
          // Hex escapes are converted by RTFEscapeToHTML.
          return RTFEscapeToHTML(section.Value);
        case "\\u": {
          // Negative values are wrapped into the unsigned range, so -3913 becomes -3913 + 65536 =
          // 61623 and gives "&#61623;".
          int code = Convert.ToInt32(section.Value);
          skipUnicodeFallback = true;
          return "&#" + (code < 0 ? code + 65536 : code) + ";";
        }
        // A bullet list or numbered list opens inside a div with class sbbul<currentStyle>, and
        // that style is flagged to generate its list rules.
        case "\\pnlvlblt": {
          unorderedListOpen = true;
          GenerateListStyle(currentStyle);
          return "<div class=\"sbbul" + currentStyle + "\"><ul>\r\n<li>";
        }
        case "\\pndec": {
          orderedListOpen = true;
          GenerateListStyle(currentStyle);
          return "<div class=\"sbbul" + currentStyle + "\"><ol>\r\n<li>";
        }
        default:
          // Every other named control word produces no output.
          if(section.Name.Length > 0) {
            return "";
          }
          else {
            string ts = section.Display;
            // A text section that starts with a backslash is an escaped \\, { or }.
            if(ts.StartsWith("\\")) {
              ts = ts.Substring(1);
            }
            // Only one fallback character is dropped, and the flag clears after any text section,
            // even an empty one.
            if(skipUnicodeFallback && ts.Length > 0) {
              ts = ts.Substring(1);
            }
            skipUnicodeFallback = false;
            // The ampersand is escaped first so the entities made by the next two replacements are
            // not escaped again.
            ts = ts.Replace("&","&amp;");
            ts = ts.Replace("<","&lt;");
            ts = ts.Replace(">","&gt;");
            return ts;
          }
      }
    }

    /// <summary>
    /// The hex byte value becomes a numeric character reference, so "e9" gives 233 and
    /// "&amp;#233;". Byte 85 maps to a fixed reference, and B7 becomes &lt;li&gt; inside a list and
    /// nothing outside one.
    /// </summary>
    private string RTFEscapeToHTML(string value) {
      StringBuilder sb = new StringBuilder();
      sb.Append("&#");
      switch(value) {
        case "85":
          sb.Append("8230");
          break;
        case "B7":
          if(orderedListOpen || unorderedListOpen) {
            return "<li>";
          }
          else {
            return "";
          }
        default:
          sb.Append(Convert.ToInt32(value,16).ToString());
          break;
      }
      sb.Append(";");
      return sb.ToString();
    }
  }
}
