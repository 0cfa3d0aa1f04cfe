/*
 * Subclasses MainForm with helpers that call the form's protected mouse and key handlers directly.
 * They also press panel buttons by their text and read the current puzzle by reflection.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace SodokuSolver.Tests
{
    /// <summary>
    /// The main window, clicked and typed into as a user does: the clicks and keys go through the
    /// form's own handlers.
    /// </summary>
    internal class UserForm : MainForm
    {
        public Sudoku Sudoku
        {
            get
            {
                // Read on each use, because New and Load replace the puzzle.
                return (Sudoku)typeof(MainForm).GetField("mSudoku", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this);
            }
        }

        public void ChooseBase(int aBase)
        {
            // Controls[0] is the panel, the only control added to the form. New is pressed because
            // choosing a base alone builds nothing.
            Controls[0].Controls.OfType<ComboBox>().Single().SelectedItem = aBase;
            Press("New");
        }

        public void Press(string aButton)
        {
            // Single throws unless exactly one button has this text.
            Controls[0].Controls.OfType<Button>().Single(B => B.Text == aButton).PerformClick();
        }

        public void ClickAt(int aX, int aY)
        {
            OnMouseClick(new MouseEventArgs(MouseButtons.Left, 1, aX, aY, 0));
        }

        public void ClickOn(int aRow, int aColumn)
        {
            Field lField = Sudoku.mFieldCollection.GetField(aRow, aColumn, Sudoku.mBase);
            // Clicks the centre of the field.
            ClickAt(lField.PosX, lField.PosY);
        }

        public void Type(string aKeys)
        {
            foreach (char lKey in aKeys)
            {
                OnKeyPress(new KeyPressEventArgs(lKey));
            }
        }
    }
}
