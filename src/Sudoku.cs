/*
 * Models a square puzzle grid whose side is the base squared (base 3 gives 9 by 9 cells). The
 * constructor creates every cell, links each one to its row, column and quad set, and only then
 * generates candidates. The Solve methods fill cells in repeated passes and raise FieldChanged
 * after each placement. Save and Load move non-zero cell values to and from XML through SudokuXML
 * and XML. Paint draws the grid with GDI+, sizing everything from mBase.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace SodokuSolver
{    
    internal class Sudoku
    {
        private const int FIELDWIDTH_CONST = 30; 

        /// <summary>
        /// Raised once for each cell that Solve or Solve2 fills, with a new object as sender and
        /// empty event args.
        /// </summary>
        public event EventHandler FieldChanged;

        /// <summary>
        /// Grid side length and the highest number a cell may take; for example, base 3 gives 9.
        /// </summary>
        private int BaseLength
        {
            get
            {
                return mBase * mBase;
            }
        }

        /// <summary>
        /// Cell pitch in pixels, using integer division of a 270-pixel grid. Base 3 gives 30, but
        /// base 4 gives 16, so that grid is only 256 pixels wide.
        /// </summary>
        public int FIELDWIDTH
        {
            get
            {
                return 270 / BaseLength;
            }
        }

        public int FIELDWIDTHHALF
        {
            get
            {
                return FIELDWIDTH / 2;
            }
        }

        /// <summary>
        /// Cell size minus a border on both sides; for base 3 this is 30 - 2*2 = 26, and its half
        /// is 13.
        /// </summary>
        private int FIELDWIDTH_INTERN
        {
            get
            {
                return FIELDWIDTH - FIELDWIDTH_BORDER * 2;
            }
        }

        private int FIELDWIDTH_INTERNHALF
        {
            get
            {
                return FIELDWIDTH_INTERN / 2;
            }
        }

        /// <summary>
        /// Integer division, so base 3 gives 2, base 4 gives 1, and base 7 or more gives 0.
        /// </summary>
        private int FIELDWIDTH_BORDER
        {
            get
            {
                return 6 / mBase;
            }
        }

        /// <summary>
        /// All the size properties recompute from this on every read.
        /// </summary>
        public int mBase;

        public FieldCollection mFieldCollection = new FieldCollection();

        /// <summary>
        /// Keyed from 1: rows by row index, columns by column index, and quads by the quad number
        /// assigned below.
        /// </summary>
        public Dictionary<int, Set> mRowCollection = new Dictionary<int, Set>();
        public Dictionary<int, Set> mColumnCollection = new Dictionary<int, Set>();
        public Dictionary<int, Set> mQuadCollection = new Dictionary<int, Set>();
        
        /// <summary>
        /// Cells must exist before the set loops look them up through GetField, and candidates are
        /// generated last, once every field has all three set references.
        /// </summary>
        public Sudoku(int aBase)
        {
            mBase = aBase;

            for (int i = 1; i <= BaseLength; i++)
            {
                for (int k = 1; k <= BaseLength; k++)
                {                    
                    mFieldCollection.AddField(i, k, mBase, FIELDWIDTH);
                }
            }

            // Rows
            for (int i = 1; i <= BaseLength; i++)
            {
                Set s = new Set(SetType.Row, mBase);
                for (int k = 1; k <= BaseLength; k++)
                {
                    // Inside a row set, slot k holds the cell in column k.
                    s.mFields[k] = mFieldCollection.GetField(i, k, mBase);
                    mFieldCollection.GetField(i, k, mBase).mRows = s;
                }
                mRowCollection.Add(i, s);
            }

            // Columns
            for (int i = 1; i <= BaseLength; i++)
            {
                Set s = new Set(SetType.Column, mBase);
                for (int k = 1; k <= BaseLength; k++)
                {
                    // Arguments are swapped relative to the row loop, so k runs down the rows of
                    // column i, and slot k holds the cell in row k.
                    s.mFields[k] = mFieldCollection.GetField(k, i, mBase);
                    mFieldCollection.GetField(k, i, mBase).mColumns = s;
                }
                mColumnCollection.Add(i, s);
            }

            // Quads are numbered from 1 in row-major order over the blocks. For base 3, block i=2,
            // k=3 covers rows 4-6 and columns 7-9 and gets quadNumber 6.
            int quadNumber = 1;
            
            // Quads
            for (int i = 1; i <= mBase; i++)
            {                
                for (int k = 1; k <= mBase; k++)
                {
                    // fieldNumber numbers the cells inside a quad from 1, row by row. Index 1 is
                    // therefore always the block's top-left cell, and Paint relies on that.
                    int fieldNumber = 1;
                    Set s = new Set(SetType.Quad, mBase);
                    for (int I = ((i - 1) * mBase) + 1; I < (i * mBase) + 1; I++)
                    {
                        for (int K = ((k - 1) * mBase) + 1; K < (k * mBase) + 1; K++)
                        {
                            s.mFields[fieldNumber] = mFieldCollection.GetField(I, K, mBase);
                            mFieldCollection.GetField(I, K, mBase).mQuads = s;
                            fieldNumber++;
                        }
                    }                    
                    mQuadCollection.Add(quadNumber, s);
                    quadNumber++;
                }
            }

            // Runs only after mRows, mColumns and mQuads have been assigned on every field.
            foreach (Field F in mFieldCollection.Values)
            {
                F.GeneratePossibleNumbers();
            }
        }

        /// <summary>
        /// Marks every currently non-zero cell as fixed. Cells with value 0 keep whatever flag they
        /// had, so nothing is unfixed here.
        /// </summary>
        public void SetDefinedAsFix()
        {
            foreach (Field F in mFieldCollection.Values)
            {
                if (F.Value != 0)
                {
                    F.IsFix = true;
                }
            }
        }

        /// <summary>
        /// Empties the candidate list of every cell, fixed ones included, and resets only non-fixed
        /// cells to 0.
        /// </summary>
        public void ClearEntries()
        {
            foreach (Field F in mFieldCollection.Values)
            {
                F.mPossibleNumbers.Clear();
                if (!F.IsFix)
                {
                    F.SetValue(0, false);
                }
            }
        }

        /// <summary>
        /// Single-candidate pass: any empty cell with exactly one candidate gets that candidate.
        /// The method calls itself again while a pass places anything, and stops after the first
        /// pass that places nothing.
        /// </summary>
        public void Solve()
        {
            bool solved = false;

            foreach (Field F in mFieldCollection.Values)
            {
                // Empty cells with no candidates are skipped here; Paint shades them red.
                if (F.Value == 0 && F.mPossibleNumbers.Count == 1)
                {
                    F.SetValue(F.mPossibleNumbers[0], false);

                    if (this.FieldChanged != null)
                        this.FieldChanged(new Object(), new EventArgs());

                    solved = true;
                }
            }

            if (solved)
            {
                Solve();
            }
        }

        /// <summary>
        /// Runs the single-candidate pass first. Then, for each number from 1 to BaseLength, it
        /// asks every row, column and quad set for a field through ContainsOnlyOne and gives any
        /// returned field that number. If anything was placed, the whole method repeats, Solve
        /// included.
        /// </summary>
        public void Solve2()
        {
            Solve();

            bool solved = false;
            for (int number = 1; number <= BaseLength; number++)
            {
                Field onlyField;
                foreach (Set s in mRowCollection.Values)
                {
                    onlyField = s.ContainsOnlyOne(number);
                    if (onlyField != null)
                    {
                        onlyField.SetValue(number, false);
                        if (this.FieldChanged != null)
                            this.FieldChanged(new Object(), new EventArgs());

                        solved = true;
                    }
                }
                foreach (Set s in mColumnCollection.Values)
                {
                    onlyField = s.ContainsOnlyOne(number);
                    if (onlyField != null)
                    {
                        onlyField.SetValue(number, false);
                        if (this.FieldChanged != null)
                            this.FieldChanged(new Object(), new EventArgs());

                        solved = true;
                    }
                }
                foreach (Set s in mQuadCollection.Values)
                {
                    onlyField = s.ContainsOnlyOne(number);
                    if (onlyField != null)
                    {
                        onlyField.SetValue(number, false);
                        if (this.FieldChanged != null)
                            this.FieldChanged(new Object(), new EventArgs());

                        solved = true;
                    }
                }
            }

            if (solved)
            {
                Solve2();
            }
        }

        /// <summary>
        /// Calls OptimizePossibleNumbers on row and column sets only. It raises no FieldChanged and
        /// does not repeat.
        /// </summary>
        public void Solve3()
        {
            foreach (Set s in mRowCollection.Values)
            {
                Set.OptimizePossibleNumbers(s, mBase);
            }
            foreach (Set s in mColumnCollection.Values)
            {
                Set.OptimizePossibleNumbers(s, mBase);
            }
        }

        /// <summary>
        /// A first pass counts non-zero cells to size the array, and a second pass fills it in the
        /// same enumeration order. If every cell is 0, SaveXML is never called and nothing is
        /// written.
        /// </summary>
        public void Save(string aPath)
        {
            int c = 0;
            foreach (Field F in mFieldCollection.Values)
            {
                if (F.Value != 0)
                {
                    c++;
                }
            }

            if (c > 0)
            {
                SudokuXML saveObj = new SudokuXML();
                saveObj.Fields = new FieldXML[c];

                c = 0;
                foreach (Field F in mFieldCollection.Values)
                {
                    if (F.Value != 0)
                    {
                        saveObj.Fields[c] = new FieldXML(F.Row, F.Column, F.Value);
                        c++;
                    }
                }

                XML.SaveXML(aPath, saveObj);
            }
        }

        /// <summary>
        /// Does not change this instance. It builds a new grid of aBase, sets each saved value with
        /// the second SetValue argument true, and returns it, so callers must use the returned
        /// object. aBase has to match the saved grid's coordinates.
        /// </summary>
        public Sudoku Load(string aPath, int aBase)
        {
            SudokuXML info = XML.ReadXML(aPath);
            Sudoku sudoku = new Sudoku(aBase);
            foreach (FieldXML F in info.Fields)
            {
                sudoku.mFieldCollection.GetField(F.Row, F.Column, aBase).SetValue(F.Value, true);
            }
            return sudoku;
        }

        /// <summary>
        /// Drawing order matters: the clicked-cell highlight goes first, then cell borders, values,
        /// red marks and candidates, and the quad outlines last so they lie on top.
        /// </summary>
        public void Paint(Graphics aGraphics, bool aShowPossible, Field aClickedField)
        {
            if (aClickedField != null)
            {
                this.Paint(aGraphics, aClickedField);
            }

            // An inset pen keeps each border inside its own cell rectangle, so neighbouring cells
            // do not overlap.
            Pen p = new Pen(Color.FromArgb(100, Color.Blue), FIELDWIDTH_BORDER);
            p.Alignment = PenAlignment.Inset;

            // Font sizes use integer division: base 3 gives 12 and 5 points, and base 4 gives 9
            // and 3.
            Font f = new Font("Arial", 36 / mBase, FontStyle.Bold);
            Font f1 = new Font("Arial", 15 / mBase);
            foreach (Field F in mFieldCollection.Values)
            {
                aGraphics.DrawRectangle(p, new Rectangle(F.PosX - FIELDWIDTHHALF, F.PosY - FIELDWIDTHHALF, FIELDWIDTH, FIELDWIDTH));
                
                if (F.Value != 0)
                {
                    // Fixed cells are drawn in black and all other values in blue, which is what
                    // SetDefinedAsFix and Load's fixed flag control.
                    if(F.IsFix)
                    {
                        aGraphics.DrawString(F.Value.ToString(), f, Brushes.Black, new PointF(F.PosX - 6 , F.PosY - 8));
                    }
                    else
                    {
                        aGraphics.DrawString(F.Value.ToString(), f, Brushes.Blue, new PointF(F.PosX - 6 , F.PosY - 8));
                    }
                }
                else if (F.mPossibleNumbers.Count == 0)
                {
                    // For base 3, a 13-pixel inset pen on a 26-pixel square covers the whole inner
                    // square.
                    Pen sp = new Pen(Color.FromArgb(100, Color.Red), FIELDWIDTH_INTERNHALF);
                    sp.Alignment = PenAlignment.Inset;
                    aGraphics.DrawRectangle(sp, new Rectangle(F.PosX - FIELDWIDTH_INTERNHALF, F.PosY - FIELDWIDTH_INTERNHALF, FIELDWIDTH_INTERN, FIELDWIDTH_INTERN));
                    sp.Dispose();
                }
                
                if (aShowPossible)
                {
                    string numbers = F.PossibleNumbersToString();
                    SizeF s = aGraphics.MeasureString(numbers, f1);
                    // Candidates go on one line only when the measured text is narrower than the
                    // inner cell width (26 pixels for base 3).
                    if (s.Width < FIELDWIDTH_INTERN)
                    {
                        aGraphics.DrawString(numbers, f1, Brushes.DarkBlue, new PointF(F.PosX - FIELDWIDTH_INTERNHALF, F.PosY - FIELDWIDTH_INTERNHALF));
                    }
                    else
                    {
                        // Candidates too wide for one line are split after just over half the
                        // characters, and the first part is extended to the next comma, or to the
                        // end. For example, "1,2,3,4,5" (9 chars) takes 5 chars, "1,2,3", then
                        // becomes "1,2,3,"; "1,2,10,11" takes "1,2,1" and becomes "1,2,10,".
                        // Removing that from the string leaves the rest for the second line, which
                        // is drawn from the cell centre.
                        string n1 = numbers.Substring(0, (numbers.Length / 2) + 1);
                        if (!n1.EndsWith(","))
                        {
                            int lComma = numbers.IndexOf(',', n1.Length);
                            n1 = lComma < 0 ? numbers : numbers.Substring(0, lComma + 1);
                        }
                        string n2 = numbers.Replace(n1, "");
                        aGraphics.DrawString(n1, f1, Brushes.DarkBlue, new PointF(F.PosX - FIELDWIDTH_INTERNHALF, F.PosY - FIELDWIDTH_INTERNHALF));
                        aGraphics.DrawString(n2, f1, Brushes.DarkBlue, new PointF(F.PosX - FIELDWIDTH_INTERNHALF, F.PosY));
                    }
                }
            }

            // The same pen is reused for the quad outlines, centred on the line, at 5/mBase pixels
            // (about 1.67 for base 3).
            p.Color = Color.DarkBlue;
            p.Width = 5f / mBase;
            p.Alignment = PenAlignment.Center;
            foreach (Set s in mQuadCollection.Values)
            {
                // Slot 1 of a quad is its top-left cell, so the outline starts half a cell up and
                // left of that cell's centre and spans mBase cells (90 pixels for base 3).
                int x = s.mFields[1].PosX - FIELDWIDTHHALF;
                int y = s.mFields[1].PosY - FIELDWIDTHHALF;
                aGraphics.DrawRectangle( p, x, y, mBase * FIELDWIDTH, mBase * FIELDWIDTH );
            }
            p.Dispose();
            f.Dispose();
            f1.Dispose();
        }

        /// <summary>
        /// Draws a strong border around the clicked cell, then tints its quad yellow, its column
        /// red and its row green with one pen. Later tints lie over earlier ones, so the clicked
        /// cell receives all three.
        /// </summary>
        private void Paint(Graphics aGraphics, Field aClickedField)
        {
            Pen p = new Pen(Color.FromArgb(200, Color.DarkBlue));
            p.Alignment = PenAlignment.Inset;
            p.Width = FIELDWIDTH_BORDER;
            aGraphics.DrawRectangle(p, new Rectangle(aClickedField.PosX - FIELDWIDTHHALF, aClickedField.PosY - FIELDWIDTHHALF, FIELDWIDTH, FIELDWIDTH));
            p.Width = FIELDWIDTH_INTERNHALF;

            p.Color = Color.FromArgb(110, Color.Yellow);
            // Null entries in a set's field dictionary are skipped rather than drawn.
            foreach (Field F in aClickedField.mQuads.mFields.Values)
            {
                if (F != null)
                {
                    aGraphics.DrawRectangle(p, new Rectangle(F.PosX - FIELDWIDTH_INTERNHALF, F.PosY - FIELDWIDTH_INTERNHALF, FIELDWIDTH_INTERN, FIELDWIDTH_INTERN));
                }
            }
            p.Color = Color.FromArgb(80, Color.Red);
            foreach (Field F in aClickedField.mColumns.mFields.Values)
            {
                if (F != null)
                {
                    aGraphics.DrawRectangle(p, new Rectangle(F.PosX - FIELDWIDTH_INTERNHALF, F.PosY - FIELDWIDTH_INTERNHALF, FIELDWIDTH_INTERN, FIELDWIDTH_INTERN));
                }
            }
            p.Color = Color.FromArgb(80, Color.Green);
            foreach (Field F in aClickedField.mRows.mFields.Values)
            {
                if (F != null)
                {
                    aGraphics.DrawRectangle(p, new Rectangle(F.PosX - FIELDWIDTH_INTERNHALF, F.PosY - FIELDWIDTH_INTERNHALF, FIELDWIDTH_INTERN, FIELDWIDTH_INTERN));
                }
            }
            p.Dispose();
        }
    }
}
