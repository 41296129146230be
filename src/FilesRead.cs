using System.Data;

namespace WhatsOnMyServer2
{
    /// <summary>
    /// The files one search found: the table "Files" that AddMatches fills and GetHTMLOutput
    /// reads, one row a matched file with its lower-case extension.
    /// </summary>
    public class FilesRead : DataSet
    {
        public FilesRead()
        {
            DataTable files = Tables.Add("Files");
            files.Columns.Add("Filename", typeof(string));
            files.Columns.Add("Extension", typeof(string));
        }
    }
}
