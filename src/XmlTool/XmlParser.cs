/*
 * Loads XML text from a file or a string into a root XmlNode. It then resolves slash-separated
 * paths whose first segment must name that root.
 */
using System;

using System.IO;
namespace XmlTool {
    public class XmlParser {
        public XmlParser(string iFilePath) {
            StreamReader lSR = new StreamReader(iFilePath);
            string xmldata = lSR.ReadToEnd();
            lSR.Close();
            // The out argument reuses xmldata, and whatever XmlNode returns through it is not used
            // afterwards.
            mRootNode = new XmlNode(xmldata, out xmldata);
        }
        public XmlParser() {
            mRootNode = null;
        }

        public XmlNode Parse(string iXmlData) {
            mRootNode = new XmlNode(iXmlData, out iXmlData);
            return mRootNode;
        }

        public XmlNode GetRoot() {
            return mRootNode;
        }

        /// <summary>
        /// Needs a root from the file constructor or Parse, since mRootNode is dereferenced. For
        /// "config/window/width", the root must be named config and "window/width" goes to its
        /// GetNode. A single segment returns the root itself.
        /// </summary>
        public XmlNode GetNode(string iPath) {
            int lIndex = iPath.IndexOf('/');
            string lPath, lRoot;
            if (lIndex == -1) {
                lPath = string.Empty;
                lRoot = iPath;
            } else {
                lPath = iPath.Substring(lIndex + 1);
                lRoot = iPath.Substring(0, lIndex);
            }

            if (mRootNode.GetName() == lRoot) {
                if (lPath != string.Empty)
                {
                    return mRootNode.GetNode(lPath);
                }
                return mRootNode;
            }
            return null;
        }

        private XmlNode mRootNode;
    }
}
