/*
 * Models one Sudoku constraint group (a row, column or quad) as a dictionary of fields and answers
 * whether a number is already placed, which single field can still take a number, and how to prune
 * candidates. Candidate lists must be generated before either optimize pass runs, because both
 * read and shrink each field's possible numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SodokuSolver
{
    enum SetType
    {
        Row,
        Column,
        Quad
    }

    class Set
    {
        /// <summary>
        /// Keys are 1-based positions; the quad pass relies on row-major numbering inside a quad.
        /// </summary>
        public Dictionary<int, Field> mFields = new Dictionary<int, Field>();
        public List<int> mRequiredNumbers = new List<int>();

        SetType mSetType;
        private int mBase;
        int BaseLength { get { return mBase * mBase; } }

        public SetType SetType { get { return mSetType; } }

        public Set(SetType aSetType, int aBase)
        {
            mSetType = aSetType;
            mBase = aBase;
        }

        public bool Contains(int aNumber)
        {
            foreach (Field field in mFields.Values)
            {
                if (field.Value == aNumber)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns a field only when exactly one field lists the number as a candidate; zero or
        /// several matches give null.
        /// </summary>
        public Field ContainsOnlyOne(int aNumber)
        {
            Field lField = null;
            int lOccurence = 0;

            foreach (Field field in mFields.Values)
            {
                if (field.mPossibleNumbers.Contains(aNumber))
                {
                    lField = field;
                    lOccurence++;
                }
            }

            if (lOccurence == 1)
            {
                return lField;
            }

            return null;
        }

        public Field GetField(int aNumber)
        {
            Field lField;
            if (mFields.TryGetValue(aNumber, out lField))
            {
                return lField;
            }
            return null;
        }

        public void GeneratePossibleNumbers()
        {
            foreach (Field field in mFields.Values)
            {
                field.GeneratePossibleNumbers();
            }
        }

        public void OptimizePossibleNumbers()
        {
            if (mSetType == SetType.Quad)
            {
                //Find required numbers within columns/rows of quads
                for (int i = 1; i <= mBase; i++)
                {
                    // j is the first key of row i in row-major order, e.g. base 3, i = 2 gives j =
                    // 4, while key i walks the top row, so each column and row crossing the quad
                    // is visited once.
                    int j = (i - 1) * mBase + 1;
                    OptimizePossibleNumbers(mFields[i].mColumns, mBase);
                    OptimizePossibleNumbers(mFields[j].mRows, mBase);
                }
            }
        }

        /// <summary>
        /// If every field in the line that can still take a number lies in one quad, the number
        /// must land in that line, so it is removed from that quad's other fields.
        /// </summary>
        public static void OptimizePossibleNumbers(Set aSet, int aBase)
        {
            for (int number = 1; number <= aBase * aBase; number++)
            {
                // Only turns true once a second candidate shares the first one's quad, so a single
                // candidate prunes nothing.
                bool preferred = false;
                Set lQuads = null;
                foreach (Field field in aSet.mFields.Values)
                {
                    if (field.mPossibleNumbers.Contains(number))
                    {
                        if (lQuads == null)
                        {
                            lQuads = field.mQuads;
                        }
                        else if(lQuads.Equals(field.mQuads))
                        {
                            preferred = true;
                        } 
                        else
                        {
                            // Clears a true left by earlier matches once candidates span two
                            // quads.
                            preferred = false;
                            break;
                        }
                    }
                }

                if (preferred)
                { 
                    //Remove from others
                    foreach (Field field in lQuads.mFields.Values)
                    {
                        if (field.mColumns != aSet && field.mRows != aSet && field.mPossibleNumbers.Contains(number))
                        {
                            field.mPossibleNumbers.Remove(number);
                        }
                    }
                }
            }
        }
    }
}
