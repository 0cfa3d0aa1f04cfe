/*
 * Holds the fields in a dictionary keyed by a number computed from row, column and base, and hands
 * them out by coordinates. GetField gives null for a key that is not there.
 */
using System.Collections.Generic;

namespace SodokuSolver
{
    internal class FieldCollection
    {
        private Dictionary<int, Field> mFields = new Dictionary<int, Field>();

        /// <summary>
        /// Every field, row by row in the order they were added.
        /// </summary>
        public IEnumerable<Field> Values { get { return mFields.Values; } }

        public void AddField(int aRow, int aColumn, int aBase, int aFieldWidth)
        {
            mFields[Key(aRow, aColumn, aBase)] = new Field(aRow, aColumn, aBase, aFieldWidth);
        }

        public Field GetField(int aRow, int aColumn, int aBase)
        {
            Field lField;
            if (mFields.TryGetValue(Key(aRow, aColumn, aBase), out lField))
            {
                return lField;
            }
            return null;
        }

        private static int Key(int aRow, int aColumn, int aBase)
        {
            // Counts row by row from 1. For example, base 3, row 2, column 5 gives 9 + 5 = 14.
            // Callers must pass the same base that was used when the field was added.
            return (aRow - 1) * aBase * aBase + aColumn;
        }
    }
}
