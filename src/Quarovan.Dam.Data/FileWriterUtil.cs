namespace Quarovan.Dam.Data
{
    using System.IO;
    using System.Linq;

    public static class FileWriterUtil
    {
        private static readonly byte[] byteOrderMark = { 0xEF, 0xBB, 0xBF };

        /// <summary>
        /// Removes the UTF-8 byte-order mark from the start of the file.
        /// </summary>
        public static void RemoveThreeBytesFromXml(string fileName)
        {
            var bytes = File.ReadAllBytes(fileName);
            if (bytes.Take(3).SequenceEqual(byteOrderMark))
            {
                File.WriteAllBytes(fileName, bytes.Skip(3).ToArray());
            }
        }
    }
}
