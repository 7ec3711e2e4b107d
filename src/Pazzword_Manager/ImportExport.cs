/*
 * Writes password entries to a CSV file and reads them back as PasswordBean records, using
 * CsvHelper with the invariant culture. Both methods catch any exception, keep its message in
 * Error, and report failure by returning false or null.
 */
using System.Globalization;
using CsvHelper;

namespace Pazzword_Manager
{
    class ImportExport
    {
        /// <summary>
        /// Holds the message from the last failure. Neither method clears it on success, so it only
        /// means something right after a false or null return.
        /// </summary>
        internal string Error = string.Empty;

        internal bool Export(string filepath, SortableBindingList<PasswordBean> beans)
        {
            // Include an example entry in an export that doesn't otherwise
            // have any contents. Simplifies adding entries via import.
            IEnumerable<PasswordBean> records = beans;
            if (beans.Count() == 0)
            {
                PasswordBean bean = new PasswordBean();
                bean.rowid = 0;
                bean.name = "Example (Disney)";
                bean.uri = "https://disney.com";
                bean.username = "MyUsername";
                bean.password = "MyPassword123!";
                bean.notes = "Use 0 for rowid for new entries; do not modify rowid for existing/exported entries.";
                records = new[] { bean };
            }

            try
            {
                using (var oWriter = new StreamWriter(filepath))
                {
                    using (var cWriter = new CsvWriter(oWriter, CultureInfo.InvariantCulture, false))
                    {
                        cWriter.WriteRecords(records);
                    }
                }
                return true;
            }
            catch (Exception x)
            {
                Error = x.Message;
                return false;
            }
        }

        internal IEnumerable<PasswordBean>? Import(string filepath)
        {
            try
            {
                using (var oReader = new StreamReader(filepath))
                {
                    using (var cReader = new CsvReader(oReader, CultureInfo.InvariantCulture, false))
                    {
                        // GetRecords reads lazily, so ToList pulls in every row while both readers
                        // are still open. Returning the bare sequence would read from readers that
                        // have already been disposed.
                        return cReader.GetRecords<PasswordBean>().ToList();
                    }
                }
            }
            catch (Exception x)
            {
                Error = x.Message;
                return null;
            }
        }
    }
}
