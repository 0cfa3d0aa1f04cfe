/*
 * Writes a SudokuXML to a file and reads one back, both through a single serializer created with
 * the class.
 */
using System.IO;
using System.Xml.Serialization;

namespace SodokuSolver
{
    internal static class XML
    {
        private static XmlSerializer mSerializer = new XmlSerializer(typeof(SudokuXML));

        public static void SaveXML(string aPath, SudokuXML aSudokuXML)
        {
            // Creates or overwrites the file, and the using block closes it even when serializing
            // throws.
            using (StreamWriter lWriter = new StreamWriter(aPath))
            {
                mSerializer.Serialize(lWriter, aSudokuXML);
            }
        }

        public static SudokuXML ReadXML(string aPath)
        {
            using (StreamReader lReader = new StreamReader(aPath))
            {
                return (SudokuXML)mSerializer.Deserialize(lReader);
            }
        }
    }
}
