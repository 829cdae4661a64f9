/*
 * Parses an XML string by hand into a tree of XmlNode objects, one per element, and then answers
 * reads on that tree. The public constructor starts at index 0. The private constructor continues
 * from a shared index. Each nested Parse call therefore moves one position through the text, and
 * the parent resumes just after its child's end. Comments and <?...?> parts are skipped, and the
 * text between children is decoded into one buffer per element. Malformed input throws
 * FormatException. The getters give the empty string, 0, 0f or false when an attribute is missing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace XmlTool {
    // Un element XML lu a la main: nom, attributs, texte, enfants dans l'ordre du document.
    public class XmlNode {
        private string mName;
        private Dictionary<string, string> mAttributes = new Dictionary<string, string>();
        private List<XmlNode> mChildren = new List<XmlNode>();
        /// <summary>
        /// Holds every text run between the start tag, the children and the end tag, joined in
        /// order. For example, &lt;a&gt;x&lt;b/&gt;y&lt;/a&gt; gives "xy". Whitespace is kept as
        /// written.
        /// </summary>
        private StringBuilder mText = new StringBuilder();

        /// <summary>
        /// Parses the first element of iXml (after any <?xml ?>, comments and white space)
        /// and gives back in oRest the text that follows it.
        /// </summary>
        public XmlNode(string iXml, out string oRest) {
            int lPos = 0;
            Parse(iXml, ref lPos);
            // lPos stops just past the closing tag or "/>", so oRest is whatever follows, such as
            // trailing whitespace or a second element.
            oRest = iXml.Substring(lPos);
        }

        /// <summary>
        /// Used for children. ioPos points at the child's '&lt;' and is left past the child's end,
        /// so the parent's content loop continues from there.
        /// </summary>
        private XmlNode(string iXml, ref int ioPos) {
            Parse(iXml, ref ioPos);
        }

        private void Parse(string iXml, ref int ioPos) {
            // Prologue: on saute tout jusqu'au premier element
            while (true) {
                while (ioPos < iXml.Length && char.IsWhiteSpace(iXml[ioPos])) ioPos++;
                // Text before the first element, or the end of the input, throws instead of giving
                // an empty node.
                if (ioPos >= iXml.Length || iXml[ioPos] != '<') throw new FormatException("XmlNode: element expected at " + ioPos);
                // SkipMarkup returns true after skipping a declaration or comment, and the loop
                // looks again. It returns false on an element, leaving ioPos on its '<'.
                if (!SkipMarkup(iXml, ref ioPos)) break;
            }

            ioPos++;
            mName = ReadName(iXml, ref ioPos);
            if (mName.Length == 0) throw new FormatException("XmlNode: element name expected at " + ioPos);

            // Attributs
            while (true) {
                while (ioPos < iXml.Length && char.IsWhiteSpace(iXml[ioPos])) ioPos++;
                if (ioPos >= iXml.Length) throw new FormatException("XmlNode: unclosed tag <" + mName);
                // "/>" ends the element at once, with no text and no children.
                if (iXml[ioPos] == '/' && ioPos + 1 < iXml.Length && iXml[ioPos + 1] == '>') { ioPos += 2; return; }
                if (iXml[ioPos] == '>') { ioPos++; break; }

                string lKey = ReadName(iXml, ref ioPos);
                while (ioPos < iXml.Length && char.IsWhiteSpace(iXml[ioPos])) ioPos++;
                if (lKey.Length == 0 || ioPos >= iXml.Length || iXml[ioPos] != '=') throw new FormatException("XmlNode: bad attribute in <" + mName);
                ioPos++;
                while (ioPos < iXml.Length && char.IsWhiteSpace(iXml[ioPos])) ioPos++;
                char lQuote = ioPos < iXml.Length ? iXml[ioPos] : '\0';
                if (lQuote != '"' && lQuote != '\'') throw new FormatException("XmlNode: quoted value expected for " + lKey);
                // The value runs to the next quote of the same kind, so the other quote may appear
                // inside it. For example, a="it's" gives it's.
                int lEnd = iXml.IndexOf(lQuote, ioPos + 1);
                if (lEnd < 0) throw new FormatException("XmlNode: unclosed value for " + lKey);
                // A repeated attribute name keeps its last value.
                mAttributes[lKey] = Decode(iXml.Substring(ioPos + 1, lEnd - ioPos - 1));
                ioPos = lEnd + 1;
            }

            // Contenu: texte, commentaires, enfants, jusqu'a la balise fermante
            while (true) {
                int lLt = iXml.IndexOf('<', ioPos);
                // The content ran out before any closing tag was found.
                if (lLt < 0) throw new FormatException("XmlNode: missing </" + mName + ">");
                mText.Append(Decode(iXml.Substring(ioPos, lLt - ioPos)));
                ioPos = lLt;
                if (ioPos + 1 < iXml.Length && iXml[ioPos + 1] == '/') {
                    ioPos += 2;
                    string lClose = ReadName(iXml, ref ioPos);
                    // The end tag must match the name exactly, case included. Anything between its
                    // name and '>' is skipped.
                    if (lClose != mName) throw new FormatException("XmlNode: </" + lClose + "> closes <" + mName + ">");
                    int lGt = iXml.IndexOf('>', ioPos);
                    if (lGt < 0) throw new FormatException("XmlNode: unclosed </" + mName);
                    ioPos = lGt + 1;
                    return;
                } else if (!SkipMarkup(iXml, ref ioPos)) {
                    // The child's parse moves ioPos past the child, so the next pass reads the
                    // text that follows it.
                    mChildren.Add(new XmlNode(iXml, ref ioPos));
                }
            }
        }

        // Saute <?...?> et <!--...-->; false si c'est un element
        private static bool SkipMarkup(string iXml, ref int ioPos) {
            string lEndMark;
            if (string.CompareOrdinal(iXml, ioPos, "<?", 0, 2) == 0) lEndMark = "?>";
            else if (string.CompareOrdinal(iXml, ioPos, "<!--", 0, 4) == 0) lEndMark = "-->";
            else return false;
            // The search starts two characters in, so "<?>" does not count as closed and throws.
            int lEnd = iXml.IndexOf(lEndMark, ioPos + 2, StringComparison.Ordinal);
            if (lEnd < 0) throw new FormatException("XmlNode: unclosed markup at " + ioPos);
            ioPos = lEnd + lEndMark.Length;
            return true;
        }

        private static string ReadName(string iXml, ref int ioPos) {
            int lStart = ioPos;
            while (ioPos < iXml.Length) {
                char c = iXml[ioPos];
                // The name stops at whitespace or at any of / > = <. For "<a/>" this gives "a",
                // and for "<>" it gives an empty name.
                if (char.IsWhiteSpace(c) || c == '/' || c == '>' || c == '=' || c == '<') break;
                ioPos++;
            }
            return iXml.Substring(lStart, ioPos - lStart);
        }

        private static string Decode(string iText) {
            if (iText.IndexOf('&') < 0) return iText;
            // &amp; is replaced last, so "&amp;lt;" becomes the literal "&lt;" and not "<".
            return iText.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\"").Replace("&apos;", "'").Replace("&amp;", "&");
        }

        public string GetName() {
            return mName;
        }

        /// <summary>
        /// "a/b" gives the first child a, then its first child b; null when one is missing. An empty
        /// path gives this node.
        /// </summary>
        public XmlNode GetNode(string iPath) {
            XmlNode lNode = this;
            foreach (string lPart in iPath.Split('/')) {
                // Empty parts are skipped, so "a//b" and "/a" act like "a/b" and "a".
                if (lPart.Length == 0) continue;
                lNode = lNode.GetChild(lPart);
                if (lNode == null) return null;
            }
            return lNode;
        }

        public XmlNode GetChild(string iName) {
            foreach (XmlNode lChild in mChildren) {
                // Only the first child with that exact name is found. Later siblings with the same
                // name are reached through GetChildList.
                if (lChild.mName == iName) return lChild;
            }
            return null;
        }

        public List<XmlNode> GetChildList() {
            // This is the node's own list, not a copy, so a caller that changes it changes this
            // node.
            return mChildren;
        }

        public string GetAttribute(string iName) {
            string lValue;
            // A missing attribute gives "", which the typed readers below turn into their
            // defaults.
            return mAttributes.TryGetValue(iName, out lValue) ? lValue : string.Empty;
        }

        public int GetAttributeAsInt(string iName) {
            int lValue;
            // " 12 " trims to 12. "1.5", "" and out-of-range values all give 0.
            return int.TryParse(GetAttribute(iName).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out lValue) ? lValue : 0;
        }

        /// <summary>
        /// Reads "1.5"; a value written by the save under a culture with a decimal comma ("1,5") is
        /// read back in that culture.
        /// </summary>
        public float GetAttributeAsFloat(string iName) {
            string lText = GetAttribute(iName).Trim();
            float lValue;
            // NumberStyles.Float allows no group separator, so "1,5" fails here instead of being
            // read as 15. It then falls through to the current culture.
            if (float.TryParse(lText, NumberStyles.Float, CultureInfo.InvariantCulture, out lValue)) return lValue;
            if (float.TryParse(lText, NumberStyles.Float, CultureInfo.CurrentCulture, out lValue)) return lValue;
            return 0f;
        }

        // "True"/"False" comme bool.ToString() les ecrit
        public bool GetAttributeAsBool(string iName) {
            bool lValue;
            // bool.TryParse ignores case, so "true" and "TRUE" give true, while "1", "yes" and ""
            // give false.
            return bool.TryParse(GetAttribute(iName).Trim(), out lValue) && lValue;
        }

        public string GetElement() {
            return mText.ToString();
        }
    }
}
