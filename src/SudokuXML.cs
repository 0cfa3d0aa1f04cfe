namespace SodokuSolver
{
    /// <summary>
    /// The saved puzzle: every field that holds a value. Public for the XmlSerializer.
    /// </summary>
    public class SudokuXML
    {
        public FieldXML[] Fields;
    }
}
