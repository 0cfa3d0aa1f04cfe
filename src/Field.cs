/*
 * Represents one grid cell: its 1-based row and column, its value, a fix flag, its pixel centre
 * and a candidate list. SetValue stores a value and then has mRows, mColumns and mQuads regenerate
 * candidates. GeneratePossibleNumbers rebuilds the list from the numbers those three sets contain.
 * The three sets are public and assigned from outside, so they must be set before either method
 * runs.
 */
using System;
using System.Collections.Generic;

namespace SodokuSolver
{
    internal class Field
    {
        /// <summary>
        /// Space in pixels left of and above the grid, so the outer quad borders are not cut off.
        /// </summary>
        private const int MARGIN = 5;

        public Set mRows;
        public Set mColumns;
        public Set mQuads;
        public List<int> mPossibleNumbers = new List<int>();

        private int mRow;
        private int mColumn;
        private int mBase;
        private int mPosX;
        private int mPosY;
        private int mValue;
        private bool mIsFix;

        public int Row { get { return mRow; } }
        public int Column { get { return mColumn; } }
        public int PosX { get { return mPosX; } }
        public int PosY { get { return mPosY; } }
        public int Value { get { return mValue; } }
        public bool IsFix { get { return mIsFix; } set { mIsFix = value; } }

        public Field(int aRow, int aColumn, int aBase, int aFieldWidth)
        {
            mRow = aRow;
            mColumn = aColumn;
            mBase = aBase;
            // Centre of the field's square. For example, with width 30 and column 3 this gives 5 +
            // 2 * 30 + 15 = 80.
            mPosX = MARGIN + (aColumn - 1) * aFieldWidth + aFieldWidth / 2;
            mPosY = MARGIN + (aRow - 1) * aFieldWidth + aFieldWidth / 2;
        }

        public void SetValue(int aValue, bool aIsFix)
        {
            mValue = aValue;
            mIsFix = aIsFix;

            // The candidates of every field that shares a row, column or quad with this one
            // depend on the new value.
            mRows.GeneratePossibleNumbers();
            mColumns.GeneratePossibleNumbers();
            mQuads.GeneratePossibleNumbers();
        }

        public void GeneratePossibleNumbers()
        {
            mPossibleNumbers.Clear();
            // A field that holds a value keeps an empty list.
            if (mValue != 0)
            {
                return;
            }

            // Candidates run from 1 to base squared: 9 at base 3, 16 at base 4.
            for (int number = 1; number <= mBase * mBase; number++)
            {
                if (!mRows.Contains(number) && !mColumns.Contains(number) && !mQuads.Contains(number))
                {
                    mPossibleNumbers.Add(number);
                }
            }
        }

        public string PossibleNumbersToString()
        {
            // Gives a comma-separated string, such as "1,8,9", or an empty string when no
            // candidate is left.
            return String.Join(",", mPossibleNumbers);
        }
    }
}
