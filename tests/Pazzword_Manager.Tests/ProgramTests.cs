/*
 * Drives Program.Main end to end by swapping the console's input and output, with the vault and
 * CSV files in a temporary folder that Dispose deletes. The Console collection keeps these tests
 * from running at the same time as other tests in that collection that replace the console.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Pazzword_Manager.Tests
{
    [Collection("Console")]
    public class ProgramTests : IDisposable
    {
        private readonly string folder = Directory.CreateTempSubdirectory().FullName;

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        private string Run(params string[] lines)
        {
            TextReader stdin = Console.In;
            TextWriter stdout = Console.Out;
            StringWriter output = new StringWriter();
            try
            {
                // Each argument becomes one input line; the trailing newline lets ReadLine return
                // the last one before end of input ends the loop.
                Console.SetIn(new StringReader(string.Join("\n", lines) + "\n"));
                Console.SetOut(output);
                Program.Main(new[] { Path.Combine(folder, "vault") });
            }
            finally
            {
                Console.SetIn(stdin);
                Console.SetOut(stdout);
            }
            return output.ToString();
        }

        [Fact]
        public void ImportExportMergeByRowidThroughEncryptedVault()
        {
            string input = Path.Combine(folder, "in.csv");
            string exported = Path.Combine(folder, "out.csv");
            File.WriteAllText(input, "rowid,name,uri,username,password,notes\n" +
                "0,Mail,https://mail.example,me,MailPass1,\n" +
                "0,Bank,https://bank.example,me,BankPass2,\n");

            // On an empty vault both rowid-0 rows are numbered 1 and 2; the export has a header
            // plus two rows.
            Run("master", "import " + input, "export " + exported);
            string[] rows = File.ReadAllLines(exported);
            Assert.Equal(3, rows.Length);
            Assert.StartsWith("1,Mail,", rows[1]);
            Assert.StartsWith("2,Bank,", rows[2]);

            // Re-importing the export with one password changed replaces entry 2 in place and
            // leaves the others untouched.
            File.WriteAllText(input, File.ReadAllText(exported).Replace("BankPass2", "BankPass3"));
            Run("master", "import " + input, "export " + exported);
            Assert.Equal(new[] { rows[0], rows[1], "2,Bank,https://bank.example,me,BankPass3," }, File.ReadAllLines(exported));

            // The stored vault must not hold any password as plain text.
            string vault = File.ReadAllText(Path.Combine(folder, "vault"));
            Assert.DoesNotContain("MailPass1", vault);
            Assert.DoesNotContain("BankPass3", vault);

            string wrong = Path.Combine(folder, "wrong.csv");
            // A different master password makes the vault unreadable, so the command stops before
            // any export file is made.
            Assert.Contains("Cannot open", Run("not master", "export " + wrong));
            Assert.False(File.Exists(wrong));
        }

        [Fact]
        public void LogShowsImportErrorWithTimeStamp()
        {
            string missing = Path.Combine(folder, "missing.csv");

            string output = Run("master", "import " + missing, "log", "log");

            // The second view still shows the entry that the first one showed.
            Assert.Equal(2, Regex.Matches(output, @"^\d\d:\d\d:\d\d\.\d{3} Error .*missing\.csv", RegexOptions.Multiline).Count);
        }
    }
}
