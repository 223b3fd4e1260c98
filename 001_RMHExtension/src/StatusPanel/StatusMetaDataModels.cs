using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using RMHExtension.Helpers;

namespace RMHExtension.StatusPanel
{
    /// <summary>
    /// Root of <c>StatusMetaData.xml</c> - the layout of the status panel: row count, title, fields and logo.
    /// </summary>
    [XmlRoot("StatusMetaData", Namespace = XmlNamespace)]
    public class StatusMetaData
    {
        /// <summary>
        /// The XML must use this namespace, or the root element will not match on deserialization.
        /// </summary>
        public const string XmlNamespace = "http://www.teldalix.com/2005/1/StatusWindow";

        private const string MetaDataFileName = "StatusMetaData.xml";

        /// <summary>Number of columns the panel lays out. Fixed.</summary>
        public const int Columns = 3;

        /// <summary>Default number of rows when <c>Rows</c> is absent or below one.</summary>
        public const int DefaultRows = 5;

        private int _rows = DefaultRows;

        // -----------------------------------------------------------------------------------------
        /// <summary>Number of rows ( the grid is <see cref="Columns"/> wide ). </summary>
        [XmlElement("Rows")]
        public int Rows
        {
            // A value below one, including a missing element, falls back to DefaultRows, while the
            // raw value is kept as set.
            get { return _rows >= 1 ? _rows : DefaultRows; }
            set { _rows = value; }
        }

        /// <summary>Highest valid field id - <c>Rows * Columns - 1</c>. </summary>
        [XmlIgnore]
        public int MaxFieldId
        {
            // With 5 rows and 3 columns, valid ids run from 0 to 14.
            get { return Rows * Columns - 1; }
        }

        /// <summary>
        /// Whether the diagnostic trace of property paths and resolver failures is wanted.
        /// </summary>
        [XmlElement("Diagnostics")]
        public bool Diagnostics { get; set; }

        /// <summary> The header title. </summary>
        [XmlElement("Title")]
        public StatusTitleMetaData Title { get; set; }

        // -----------------------------------------------------------------------------------------
        /// <summary> The field layout - loaded from the <c>Fields</c> container. </summary>
        [XmlArray("Fields")]
        [XmlArrayItem("Field")]
        public List<StatusFieldMetaData> Fields { get; set; }

        /// <summary>
        /// The logo drawn on the panel.
        /// </summary>
        [XmlElement("Logo")]
        public StatusLogoMetaData Logo { get; set; }

        // -----------------------------------------------------------------------------------------
        /// <summary>
        /// Reads <c>StatusMetaData.xml</c> from the same directory as this assembly.
        /// Returns null if the file is missing or malformed.
        /// </summary>
        public static StatusMetaData Load()
        {
            try
            {
                // The file is looked up next to this assembly and not in the host's working
                // directory.
                string folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

                if (string.IsNullOrEmpty(folder))
                {
                    return null;
                }

                string path = Path.Combine(folder, MetaDataFileName);

                if (!File.Exists(path))
                {
                    return null;
                }

                var serializer = new XmlSerializer(typeof(StatusMetaData));

                using (var stream = new StreamReader(path))
                {
                    // Any parse failure is caught below, logged, and returned as null, the same as
                    // a missing file.
                    return (StatusMetaData)serializer.Deserialize(stream);
                }
            }
            catch (System.Exception ex)
            {
                ReportLogHelper.Logger.LogErrorEx(ex, "**** StatusMetaData - Load FAILURE ****");

                return null;
            }
        }
    }

    /// <summary>
    /// The panel header title, bound to a property path.
    /// </summary>
    public class StatusTitleMetaData
    {
        /// <summary>The property path the title binds to. </summary>
        [XmlElement("Property")]
        public string PropertyName { get; set; }
    }
}
