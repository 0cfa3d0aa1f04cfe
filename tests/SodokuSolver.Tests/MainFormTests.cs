/*
 * Drives the real window through UserForm with clicks, typed keys and button presses, then checks
 * the field values in row-by-row order.
 */
using System.Linq;
using Xunit;

namespace SodokuSolver.Tests
{
    public class MainFormTests
    {
        [Fact]
        public void TypedGivensOfABase2PuzzleAreSolved()
        {
            using (UserForm lForm = new UserForm())
            {
                lForm.Show();
                lForm.ChooseBase(2);

                // 5 is over base squared, and a digit typed after a click outside the grid goes
                // nowhere: neither may change a field.
                lForm.ClickOn(1, 1);
                // '5' exceeds 4 and is dropped; '1' then stands alone and sets 1.
                lForm.Type("51");
                lForm.ClickOn(1, 4);
                lForm.Type("4");
                lForm.ClickAt(280, 280);
                lForm.Type("3");
                lForm.ClickOn(4, 2);
                lForm.Type("3");
                lForm.ClickOn(4, 3);
                lForm.Type("2");
                // Solve must fill the twelve empty fields from these four givens.
                lForm.Press("Solve");

                // The base 2 solution, row by row.
                int[] lSolution = { 1, 2, 3, 4, 3, 4, 1, 2, 2, 1, 4, 3, 4, 3, 2, 1 };
                Assert.Equal(lSolution, lForm.Sudoku.mFieldCollection.Values.Select(F => F.Value));
            }
        }

        [Fact]
        public void Base4TakesTwoDigitsUpTo16()
        {
            using (UserForm lForm = new UserForm())
            {
                lForm.Show();
                lForm.ChooseBase(4);

                lForm.ClickOn(1, 1);
                // '16' builds a single number, and '17' stops at 1 because 17 > 16. '2' is set and
                // then cleared by Backspace, so the first three fields read 16, 1, 0.
                lForm.Type("16");
                lForm.ClickOn(1, 2);
                lForm.Type("17");
                lForm.ClickOn(1, 3);
                lForm.Type("2\b");

                Assert.Equal(new[] { 16, 1, 0 }, lForm.Sudoku.mFieldCollection.Values.Take(3).Select(F => F.Value));
            }
        }
    }
}
