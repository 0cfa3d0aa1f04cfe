/*
 * Builds the window: a right-docked panel holds the base chooser, the command buttons and a
 * checkbox, while the form itself paints the current Sudoku. Each button runs its action on
 * whatever puzzle mSudoku holds at click time and then invalidates the form. New and Load replace
 * the puzzle through SetSudoku, which also drops the selection. A mouse click selects the field
 * whose square holds the point. Key presses then build a value digit by digit and write it into
 * that field as non-fix.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SodokuSolver
{
    /// <summary>
    /// The main window: the grid on the left, drawn by Sudoku.Paint, and the controls beside it.
    /// </summary>
    internal class MainForm : Form
    {
        /// <summary>
        /// The grid spans about 270 pixels at every base, plus the fields' margin.
        /// </summary>
        private const int GRIDSIZE = 285;

        private const string FILEFILTER = "Sudoku (*.xml)|*.xml";

        private Sudoku mSudoku;
        private Field mSelectedField;

        /// <summary>
        /// The number typed so far into the selected field while another digit can still follow,
        /// so that with base 4 "1" then "6" gives 16.
        /// </summary>
        private int mTyped;

        private ComboBox mBaseBox = new ComboBox();
        private CheckBox mShowPossibleBox = new CheckBox();
        private FlowLayoutPanel mControlPanel = new FlowLayoutPanel();

        public MainForm()
        {
            Text = "Sudoku Solver";
            DoubleBuffered = true;
            // Lets the form see key presses even while the combo box or a button has focus.
            KeyPreview = true;
            BackColor = Color.White;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            // A width of 285 + 130 leaves room for the 125-pixel panel; the height is 285 + 50.
            ClientSize = new Size(GRIDSIZE + 130, GRIDSIZE + 50);

            mControlPanel.FlowDirection = FlowDirection.TopDown;
            mControlPanel.Dock = DockStyle.Right;
            mControlPanel.Width = 125;
            mControlPanel.BackColor = SystemColors.Control;
            Controls.Add(mControlPanel);

            mBaseBox.DropDownStyle = ComboBoxStyle.DropDownList;
            mBaseBox.Items.AddRange(new object[] { 2, 3, 4 });
            mBaseBox.SelectedItem = 3;
            mControlPanel.Controls.Add(new Label() { Text = "Base", AutoSize = true });
            mControlPanel.Controls.Add(mBaseBox);

            // Picking a base in the combo box changes nothing by itself; only New or Load apply
            // the chosen base.
            AddButton("New", delegate { SetSudoku(new Sudoku(ChosenBase)); });
            AddButton("Fix", delegate { mSudoku.SetDefinedAsFix(); });
            AddButton("Clear", delegate { mSudoku.ClearEntries(); });
            AddButton("Solve", delegate { mSudoku.Solve(); });
            AddButton("Solve 2", delegate { mSudoku.Solve2(); });
            AddButton("Solve 3", delegate { mSudoku.Solve3(); });
            AddButton("Save…", delegate { SaveSudoku(); });
            AddButton("Load…", delegate { LoadSudoku(); });

            mShowPossibleBox.Text = "Show possible numbers";
            mShowPossibleBox.Width = 120;
            mShowPossibleBox.Height = 40;
            mShowPossibleBox.CheckedChanged += delegate { Invalidate(); };
            mControlPanel.Controls.Add(mShowPossibleBox);

            // mSudoku is set before the form is shown, and OnPaint and the handlers rely on that.
            SetSudoku(new Sudoku(ChosenBase));
        }

        private int ChosenBase
        {
            get
            {
                return (int)mBaseBox.SelectedItem;
            }
        }

        private void AddButton(string aText, EventHandler aClick)
        {
            Button lButton = new Button();
            lButton.Text = aText;
            lButton.Click += aClick;
            // This handler is added after aClick, so the repaint is queued only once the action
            // has run.
            lButton.Click += delegate { Invalidate(); };
            mControlPanel.Controls.Add(lButton);
        }

        private void SetSudoku(Sudoku aSudoku)
        {
            mSudoku = aSudoku;
            // Refresh repaints at once rather than queueing, so each field change shows while a
            // solve is still running.
            mSudoku.FieldChanged += delegate { Refresh(); };
            mSelectedField = null;
            mTyped = 0;
        }

        private void SaveSudoku()
        {
            using (SaveFileDialog lDialog = new SaveFileDialog())
            {
                lDialog.Filter = FILEFILTER;
                if (lDialog.ShowDialog(this) == DialogResult.OK)
                {
                    mSudoku.Save(lDialog.FileName);
                }
            }
        }

        private void LoadSudoku()
        {
            using (OpenFileDialog lDialog = new OpenFileDialog())
            {
                lDialog.Filter = FILEFILTER;
                if (lDialog.ShowDialog(this) == DialogResult.OK)
                {
                    // The base comes from the combo box, not from the file.
                    SetSudoku(mSudoku.Load(lDialog.FileName, ChosenBase));
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            mSudoku.Paint(e.Graphics, mShowPossibleBox.Checked, mSelectedField);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            mSelectedField = null;
            // Any click restarts digit entry, and a click outside every square leaves nothing
            // selected.
            mTyped = 0;
            foreach (Field F in mSudoku.mFieldCollection.Values)
            {
                Rectangle lSquare = new Rectangle(F.PosX - mSudoku.FIELDWIDTHHALF, F.PosY - mSudoku.FIELDWIDTHHALF, mSudoku.FIELDWIDTH, mSudoku.FIELDWIDTH);
                if (lSquare.Contains(e.Location))
                {
                    mSelectedField = F;
                }
            }
            Invalidate();
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (mSelectedField == null)
            {
                return;
            }

            if (e.KeyChar == '\b')
            {
                SetSelectedValue(0);
            }
            else if (e.KeyChar >= '0' && e.KeyChar <= '9')
            {
                // Worked example at base 4, where the maximum is 16. Typing '1' sets 1, and since
                // 10 <= 16 the 1 is kept for a second digit. A following '6' sets 16, and since
                // 160 > 16 the entry ends. A '7' after '1' gives 17 > 16, so the field keeps 1 and
                // entry restarts. At base 3, 10 > 9, so every digit stands alone.
                int lNumber = mTyped * 10 + (e.KeyChar - '0');
                int lMaximum = mSudoku.mBase * mSudoku.mBase;
                if (lNumber <= lMaximum)
                {
                    SetSelectedValue(lNumber);
                    // SetSelectedValue has just reset mTyped, so the number is kept only when
                    // another digit could still fit.
                    if (lNumber * 10 <= lMaximum)
                    {
                        mTyped = lNumber;
                    }
                }
                else
                {
                    mTyped = 0;
                }
            }
            // Every key is swallowed once a field is selected, including keys that change nothing.
            e.Handled = true;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // Delete yields no KeyPress character, so it is handled here.
            if (mSelectedField != null && e.KeyCode == Keys.Delete)
            {
                SetSelectedValue(0);
                e.Handled = true;
            }
        }

        private void SetSelectedValue(int aValue)
        {
            // Typed values are never fix.
            mSelectedField.SetValue(aValue, false);
            mTyped = 0;
            Invalidate();
        }
    }
}
