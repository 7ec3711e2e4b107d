namespace SylaTra
{
    class Util
    {
        // The app folder: the program's folder, ending in a separator.
        internal static string MyFolder()
        {
            return AppContext.BaseDirectory;
        }
    }
}
