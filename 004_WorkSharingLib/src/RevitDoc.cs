using Autodesk.Revit.DB;

namespace WorkSharingLib
{
    /// <summary>
    /// A snapshot of a document's paths taken at construction. The paths stay as they were until a
    /// new RevitDoc is built.
    /// </summary>
    public class RevitDoc
    {
        private string m_documentId;
        private string m_worksharingCentralFilename;
        private string m_pathName;
        private Document m_doc;

        public RevitDoc(Document doc)
        {
            // If a value cannot be read, the fields assigned before it keep their values and the
            // rest stay null.
            try
            {
                m_doc = doc;
                // The id is the Document's hash, so two snapshots of the same Document hash alike,
                // matching Equals.
                m_documentId = doc.GetHashCode().ToString();
                // The path is read first: a document that is not workshared has no central path to
                // convert.
                m_pathName = doc.PathName;
                m_worksharingCentralFilename = ModelPathUtils.ConvertModelPathToUserVisiblePath(doc.GetWorksharingCentralModelPath());
            }
            catch
            { }
        }
        public RevitDoc(string documentId)
        {
            try
            {
                m_documentId = documentId;
            }
            catch
            { }
        }

        public Document Doc
        {
            get { return m_doc; }
        }
        public string DocumentId
        {
            get { return this.m_documentId; }
        }

        public string WorksharingCentralFilename
        {
            get { return this.m_worksharingCentralFilename; }
        }

        public string PathName
        {
            get { return this.m_pathName; }
        }
        public override int GetHashCode()
        {
            try
            {
                return int.Parse(m_documentId);
            }
            catch
            {
                return base.GetHashCode();
            }
        }

        /// <summary>
        /// Equal when both wrap the same Document, or, when either was built from an id alone, when
        /// the ids match. A null or non-RevitDoc argument throws on access, and that is caught and
        /// returned as false.
        /// </summary>
        public override bool Equals(object obj)
        {
            RevitDoc rdoc = obj as RevitDoc;
            try
            {
                if (null == m_doc || null == rdoc.Doc)
                    return string.Equals(rdoc.DocumentId, m_documentId);
                return object.Equals(rdoc.Doc, m_doc);
            }
            catch (System.Exception)
            {
                return false;
            }
        }

    }
}
