/*
 * Exercises ImportExport round trips: exporting an empty list still writes one example row that
 * imports back, and a missing file makes Import return null and fill Error, the pair Program's
 * Import checks.
 */
using Xunit;

namespace Pazzword_Manager.Tests
{
    public class ImportExportTests
    {
        [Fact]
        public void ExportOfEmptyListWritesExampleThatImportReadsBack()
        {
            string path = Path.GetTempFileName();
            ImportExport importExport = new ImportExport();

            Assert.True(importExport.Export(path, new SortableBindingList<PasswordBean>()));

            PasswordBean bean = Assert.Single(importExport.Import(path)!);
            // Rowid 0 means Program would give this row a new number on import.
            Assert.Equal(0, bean.rowid);
            Assert.Equal("Example (Disney)", bean.name);
            Assert.Equal("MyPassword123!", bean.password);
            File.Delete(path);
        }

        [Fact]
        public void ImportOfMissingFileReturnsNullWithError()
        {
            ImportExport importExport = new ImportExport();

            Assert.Null(importExport.Import(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv")));
            Assert.NotEmpty(importExport.Error);
        }
    }
}
