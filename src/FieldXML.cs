namespace SodokuSolver
{
    public class FieldXML
    {
        public int Row;
        public int Column;
        public int Value;

        /// <summary>
        /// The XmlSerializer needs a constructor without parameters.
        /// </summary>
        public FieldXML()
        {
        }

        public FieldXML(int aRow, int aColumn, int aValue)
        {
            Row = aRow;
            Column = aColumn;
            Value = aValue;
        }
    }
}
