/*
 * Unit tests of the puzzle logic on base 3 and base 2 grids. They cover each solver, saving and
 * loading, clearing entries and painting a conflict. Create fills a base 3 grid from digit strings
 * as fix values. AssertSolved then compares every field with the fixed solution that Solution
 * computes from row and column.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using Xunit;

namespace SodokuSolver.Tests
{
    public class SudokuTests
    {
        /// <summary>
        /// Every puzzle below is a part of this base 3 solution: row r (0-based) starts with
        /// 3r + r/3 + 1 and counts on from there.
        /// </summary>
        private static int Solution(Field aField)
        {
            // Worked example: row 4, column 1 gives (9 + 1 + 0) % 9 + 1 = 2, and column 4 gives 13
            // % 9 + 1 = 5. Both match the fourth puzzle row "...56789.".
            return ((aField.Row - 1) * 3 + (aField.Row - 1) / 3 + aField.Column - 1) % 9 + 1;
        }

        /// <summary>
        /// Gives the digits of the rows to a base 3 puzzle as Load does; a dot is an empty field.
        /// </summary>
        private static Sudoku Create(params string[] aRows)
        {
            Sudoku lSudoku = new Sudoku(3);
            for (int i = 0; i < aRows.Length; i++)
            {
                for (int k = 0; k < aRows[i].Length; k++)
                {
                    if (aRows[i][k] != '.')
                    {
                        // Subtracting '0' turns a digit character into its number, and strings
                        // shorter than nine leave the remaining fields empty.
                        lSudoku.mFieldCollection.GetField(i + 1, k + 1, 3).SetValue(aRows[i][k] - '0', true);
                    }
                }
            }
            return lSudoku;
        }

        private static void AssertSolved(Sudoku aSudoku)
        {
            foreach (Field lField in aSudoku.mFieldCollection.Values)
            {
                Assert.Equal(Solution(lField), lField.Value);
            }
        }

        [Fact]
        public void SolveFillsNakedSinglesAndReportsEachField()
        {
            // These need three passes: some fields get a single candidate only from later ones.
            Sudoku lSudoku = Create("12..567.9", ".......23", ".891...56", "...56789.", "56.8.1..4",
                "89.2.4.6.", ".45..8.1.", "6..912...", ".1.34.6..");
            int lChanged = 0;
            lSudoku.FieldChanged += delegate { lChanged++; };

            lSudoku.Solve();

            AssertSolved(lSudoku);
            // The rows hold 41 dots, so each filled field raises FieldChanged exactly once.
            Assert.Equal(41, lChanged);
        }

        [Fact]
        public void Solve2FinishesWhatSolveLeavesOpen()
        {
            string[] lRows = { "123..6789", "..6..9.23", "...12.45.", ".3....8..", "..7891.3.",
                ".912.....", "345..8...", ".7...23..", "91234...8" };
            Sudoku lSolvedBySolve = Create(lRows);
            lSolvedBySolve.Solve();
            // Solve alone stalls with at least one field still empty.
            Assert.Contains(lSolvedBySolve.mFieldCollection.Values, F => F.Value == 0);

            Sudoku lSudoku = Create(lRows);
            lSudoku.Solve2();

            AssertSolved(lSudoku);
        }

        [Fact]
        public void Solve3RemovesANumberConfinedToOneQuadOfARow()
        {
            // Row 1 can hold 1, 8 and 9 only in its first quad.
            Sudoku lSudoku = Create("...234567");

            lSudoku.Solve3();

            FieldCollection lFields = lSudoku.mFieldCollection;
            Assert.Equal(new[] { 1, 8, 9 }, lFields.GetField(1, 2, 3).mPossibleNumbers);
            // Field (3, 3) shares the quad but not the row. Its row, column and quad hold no
            // values, so it would have 1 to 9; Solve3 removed 1, 8 and 9.
            Assert.Equal(new[] { 2, 3, 4, 5, 6, 7 }, lFields.GetField(3, 3, 3).mPossibleNumbers);
            // Column 4 lies in the next quad, where 1 stays possible.
            Assert.Contains(1, lFields.GetField(3, 4, 3).mPossibleNumbers);
        }

        [Fact]
        public void SaveThenLoadGivesBackTheValuesAsFix()
        {
            string lPath = Path.GetTempFileName();
            // GetTempFileName creates the file. Deleting it lets the next check show that saving
            // an empty puzzle writes no file.
            File.Delete(lPath);
            Sudoku lSudoku = new Sudoku(3);
            lSudoku.Save(lPath);
            Assert.False(File.Exists(lPath));

            lSudoku.mFieldCollection.GetField(2, 7, 3).SetValue(1, false);
            lSudoku.mFieldCollection.GetField(9, 9, 3).SetValue(8, false);
            lSudoku.Save(lPath);
            // Load is called on an instance and returns a new puzzle of the given base.
            Sudoku lLoaded = lSudoku.Load(lPath, 3);

            Assert.Equal(lSudoku.mFieldCollection.Values.Select(F => F.Value), lLoaded.mFieldCollection.Values.Select(F => F.Value));
            // Values saved as entries come back as fix.
            Assert.True(lLoaded.mFieldCollection.GetField(2, 7, 3).IsFix);
            Assert.True(lLoaded.mFieldCollection.GetField(9, 9, 3).IsFix);

            Sudoku lBase4 = new Sudoku(4);
            lBase4.mFieldCollection.GetField(16, 15, 4).SetValue(16, false);
            lBase4.Save(lPath);
            lLoaded = lSudoku.Load(lPath, 4);
            File.Delete(lPath);

            Assert.Equal(16, lLoaded.mFieldCollection.GetField(16, 15, 4).Value);
            Assert.Equal(1, lLoaded.mFieldCollection.Values.Count(F => F.Value != 0));
        }

        [Fact]
        public void ClearEntriesKeepsOnlyTheFixValues()
        {
            Sudoku lSudoku = Create("12");
            lSudoku.SetDefinedAsFix();
            Field lEntry = lSudoku.mFieldCollection.GetField(1, 3, 3);
            lEntry.SetValue(3, false);

            lSudoku.ClearEntries();

            Assert.Equal(new[] { 1, 2 }, lSudoku.mFieldCollection.Values.Where(F => F.Value != 0).Select(F => F.Value));
            Assert.True(lSudoku.mFieldCollection.GetField(1, 2, 3).IsFix);
            // Candidates were regenerated after clearing: 3 is possible again, while 1 and 2 stay
            // excluded by the row.
            Assert.Equal(new[] { 3, 4, 5, 6, 7, 8, 9 }, lEntry.mPossibleNumbers);
        }

        [Fact]
        public void AConflictLeavesAPeerWithoutCandidatesAndPaintsItRed()
        {
            Sudoku lSudoku = new Sudoku(2);
            FieldCollection lFields = lSudoku.mFieldCollection;
            // Row 1 holds 1, 2 and 3, and field (2, 4) puts 4 into column 4. That leaves field (1,
            // 4) with no candidate, while (4, 4) can still take 1, 2 or 3.
            lFields.GetField(1, 1, 2).SetValue(1, false);
            lFields.GetField(1, 2, 2).SetValue(2, false);
            lFields.GetField(1, 3, 2).SetValue(3, false);
            lFields.GetField(2, 4, 2).SetValue(4, false);

            Field lBlocked = lFields.GetField(1, 4, 2);
            Field lOpen = lFields.GetField(4, 4, 2);
            Assert.Empty(lBlocked.mPossibleNumbers);
            Assert.NotEmpty(lOpen.mPossibleNumbers);

            using (Bitmap lBitmap = new Bitmap(300, 300))
            using (Graphics lGraphics = Graphics.FromImage(lBitmap))
            {
                lGraphics.Clear(Color.White);
                lSudoku.Paint(lGraphics, false, null);

                // Sampled 20 pixels left of the centre, inside the field's square.
                Color lRed = lBitmap.GetPixel(lBlocked.PosX - 20, lBlocked.PosY);
                Assert.True(lRed.R > lRed.G + 50 && lRed.R > lRed.B + 50, lRed.ToString());
                // The empty field that still has candidates stays white there.
                Assert.Equal(Color.White.ToArgb(), lBitmap.GetPixel(lOpen.PosX - 20, lOpen.PosY).ToArgb());
            }
        }
    }
}
