namespace Pazzword_Manager
{
    class Utility
    {
        // A new array of the given size holding data's first bytes, zeros after them.
        internal static byte[] Realloc(byte[] data, int size)
        {
            byte[] newData = new byte[size];
            Array.Copy(data, newData, Math.Min(data.Length, size));
            return newData;
        }

        // data from start up to end (end not included), stopping at data's end.
        internal static byte[] GetBytes(byte[] data, int start, int end)
        {
            end = Math.Min(end, data.Length);
            byte[] bytes = new byte[end - start];
            Array.Copy(data, start, bytes, 0, bytes.Length);
            return bytes;
        }

        internal static void ReplaceBytes(byte[] data, int start, byte[] bytes)
        {
            bytes.CopyTo(data, start);
        }
    }
}
