/*
 * Runs a console vault tool: the first argument names an encrypted vault file, the first input
 * line is the master password, and each later line is a command until end of input or quit. Before
 * each import or export the vault is decrypted and parsed afresh from disk, so every command sees
 * what the previous import wrote. Import merges entries from a file into that list and writes the
 * whole list back encrypted, while export only writes the list out through ImportExport. Outcomes
 * are printed and passed to the shared Logger.
 */
using System.Text.Json;
using SylaTra;

namespace Pazzword_Manager
{
    class Program
    {
        internal static void Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("Usage: Pazzword_Manager VAULT (then the master password and one command a line on standard input)");
                return;
            }

            string vaultPath = args[0];
            AESWrapper aes = new AESWrapper();
            // The master password is the first input line; no input at all gives an empty
            // password.
            aes.Init(Console.ReadLine() ?? string.Empty);

            string? line;
            while ((line = Console.ReadLine()) != null && line != "quit")
            {
                if (line == "log")
                {
                    Logger.Instance.ViewLog();
                    continue;
                }

                // Splitting at the first space only keeps spaces in the path, so "import my
                // file.csv" gives the path "my file.csv".
                string[] words = line.Split(' ', 2);
                if (words.Length < 2 || (words[0] != "import" && words[0] != "export"))
                {
                    Console.WriteLine("Commands: import FILE, export FILE, log, quit");
                    continue;
                }

                SortableBindingList<PasswordBean> beans;
                try
                {
                    beans = ReadVault(vaultPath, aes);
                }
                catch (Exception x)
                {
                    // A missing vault is not an error because ReadVault returns an empty list, but
                    // a wrong password or unreadable file lands here and the command is skipped.
                    Error("Cannot open " + vaultPath + ": " + x.Message);
                    continue;
                }

                if (words[0] == "import")
                    Import(words[1], beans, vaultPath, aes);
                else
                    Export(words[1], beans);
            }
        }

        private static void Import(string filepath, SortableBindingList<PasswordBean> beans, string vaultPath, AESWrapper aes)
        {
            ImportExport importExport = new ImportExport();
            IEnumerable<PasswordBean>? imported = importExport.Import(filepath);
            if (imported == null)
            {
                Error(importExport.Error);
                return;
            }

            // Entries whose rowid is in the vault replace it; rowid 0 takes the next number.
            int count = 0;
            foreach (PasswordBean bean in imported)
            {
                PasswordBean? existing = beans.FirstOrDefault(b => b.rowid == bean.rowid);
                if (existing != null)
                {
                    beans[beans.IndexOf(existing)] = bean;
                }
                else
                {
                    if (bean.rowid == 0)
                        bean.rowid = beans.Select(b => b.rowid).DefaultIfEmpty().Max() + 1;
                    beans.Add(bean);
                }
                count++;
            }

            // The full merged list, not just the imported rows, is encrypted and overwrites the
            // vault.
            File.WriteAllBytes(vaultPath, aes.Encrypt(JsonSerializer.SerializeToUtf8Bytes(beans)));
            Info("Imported " + count + " entries from " + filepath);
        }

        private static void Export(string filepath, SortableBindingList<PasswordBean> beans)
        {
            ImportExport importExport = new ImportExport();
            if (importExport.Export(filepath, beans))
                Info("Exported " + beans.Count + " entries to " + filepath);
            else
                Error(importExport.Error);
        }

        // Each outcome is printed and logged in the same words.
        private static void Info(string message)
        {
            Console.WriteLine(message);
            Logger.Instance.Info(message);
        }

        private static void Error(string message)
        {
            Console.WriteLine(message);
            Logger.Instance.Error(message);
        }

        private static SortableBindingList<PasswordBean> ReadVault(string vaultPath, AESWrapper aes)
        {
            if (!File.Exists(vaultPath))
                return new SortableBindingList<PasswordBean>();

            // Decrypt, then trim the trailing zero bytes of the block padding.
            byte[] data = aes.Decrypt(File.ReadAllBytes(vaultPath));
            int length = data.Length;
            // Removing every trailing zero cannot cut the JSON, whose text ends in ']'.
            while (length > 0 && data[length - 1] == 0)
                length--;
            return JsonSerializer.Deserialize<SortableBindingList<PasswordBean>>(Utility.GetBytes(data, 0, length))!;
        }
    }
}
