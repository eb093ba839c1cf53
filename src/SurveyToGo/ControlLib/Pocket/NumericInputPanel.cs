/*
 * A touch and keyboard numeric keypad control that edits its own Text as digits, sign and decimal
 * sign are pressed, and raises Func for an optional row of three function buttons. Mouse down
 * records the cell under the pointer, and mouse up presses it through PressButton, which also
 * serves the key handler. The grid layout (GetCellBounds), the hit test and painting all share the
 * same row arithmetic: RowCount, ClearRow and FRow. With the function row hidden, the bottom row
 * of the grid is the Clear bar. Painting goes to an offscreen bitmap that is copied to the screen
 * in one step.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using SurveyToGo.ControlLib.Pocket;


namespace SurveyToGo.ControlLib.Pocket
{
    public sealed class NumericInputPanel : Control
    {
        public bool ReadOnly { get; set; }
        /// <summary>
        /// inFunc is the column of the pressed function button: 0 for F1, 1 for F2, 2 for F3.
        /// </summary>
        public delegate void FuncHanlder(object inSender, int inFunc);
        public event FuncHanlder Func;

        private bool mAllowDecimal = true; // Flag: Decimal permitted
        private bool mAllowNegative = true; // Flag: Negatives permitted
        /// <summary>
        /// When true, the next key press builds on an empty string and not on the current Text.
        /// PressButton resets it to false on the first non-function press.
        /// </summary>
        private bool mClearOnNextInput = true; // Flag: Clear when next key pressed

        /// <summary>
        /// Starts at 1x1 and is replaced in OnPaint whenever the client size differs.
        /// </summary>
        private Bitmap mOffScreenBitmap = new Bitmap(1, 1);
        private Brush mButtonTextBrush = BrushLib.BlackBrush;
        private Brush mButtonInverseTextBrush = BrushLib.WhiteBrush;
        private Brush mButtonBrush = BrushLib.ColorBrush(System.Drawing.Color.FromArgb(192, 192, 192));
        private Brush mButtonPressedBrush = BrushLib.ColorBrush(System.Drawing.Color.FromArgb(150, 150, 150));
        private Brush mButtonDisabledBrush = BrushLib.ColorBrush(System.Drawing.Color.FromArgb(100, 100, 100));
        private Brush mF1Brush = BrushLib.ColorBrush(System.Drawing.Color.Green);
        private Brush mF2Brush = BrushLib.ColorBrush(System.Drawing.Color.Yellow);
        private Brush mF3Brush = BrushLib.ColorBrush(System.Drawing.Color.Red);
        private System.Drawing.Pen mButtonPen = new System.Drawing.Pen(System.Drawing.Color.Black);

        private int mRowCount = 6;
        private int mColumnCount = 3;
        private Rectangle mGridBounds;
        private int mCurrentRow = -1;
        private int mCurrentColumn = -1;
        /// <summary>
        /// Six rows: digits (rows 0-2), sign/zero/decimal (row 3), Clear (row 4) and F1-F3 (row 5).
        /// PressButton and the disabling logic compare against these strings.
        /// </summary>
        private string[][] mTextMatrix = new string[6][];
        /// <summary>
        /// Only the painted label of the Clear bar. PressButton still matches the matrix text
        /// "Clear", so changing this does not change behavior.
        /// </summary>
        private string mClearText = "Clear";
        private bool mShowFLine;
        private FontLib mLib;

        public NumericInputPanel() : this(false) { }

        public NumericInputPanel(bool inIsPDA)
        {
            // The selected FontLib supplies the Arial8Regular font that OnPaint uses.
            mLib = inIsPDA ? FontLib.PDAAnswerFonts : FontLib.PCAnswerFonts;

            mTextMatrix[0] = new string[] { "1", "2", "3" };
            mTextMatrix[1] = new string[] { "4", "5", "6" };
            mTextMatrix[2] = new string[] { "7", "8", "9" };
            mTextMatrix[3] = new string[] { "+/-", "0", ControlUtil.sDecimalPointSign };
            mTextMatrix[4] = new string[] { "Clear", "Clear", "Clear" };
            mTextMatrix[5] = new string[] { "F1", "F2", "F3" };
        }

        public bool ShowFLine
        {
            get { return (mShowFLine); }
            set
            {
                mShowFLine = value;
                Invalidate();
            }
        }

        public string F1Text
        {
            // FRow() is always 5, so the F texts live in the last matrix row whether or not the
            // line is shown.
            get { return (mTextMatrix[FRow()][0]); }
            set
            {
                mTextMatrix[FRow()][0] = value;
                Invalidate();
            }
        }

        public string F2Text
        {
            get { return (mTextMatrix[FRow()][1]); }
            set
            {
                mTextMatrix[FRow()][1] = value;
                Invalidate();
            }
        }

        public string F3Text
        {
            get { return (mTextMatrix[FRow()][2]); }
            set
            {
                mTextMatrix[FRow()][2] = value;
                Invalidate();
            }
        }

        public string ClearText
        {
            get { return (mClearText); }
            set
            {
                mClearText = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Disposes only the bitmap and pen this control created. The brushes come from BrushLib
        /// and are left alone.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                mOffScreenBitmap.Dispose();
                mButtonPen.Dispose();
            }
        }

        public bool ClearOnNextInput
        {
            get { return mClearOnNextInput; }
            set { mClearOnNextInput = value; }
        }

        public bool AllowDecimal
        {
            get { return (mAllowDecimal); }
            set
            {
                mAllowDecimal = value;

                // Turning decimals off truncates the value through a long cast, so a parsed 12.7
                // becomes "12". Text that does not parse just has its decimal sign removed.
                if (!mAllowDecimal && (Text.IndexOf(ControlUtil.sDecimalPointSign) != -1))
                {
                    decimal lValue;
                    Text = decimal.TryParse(Text, out lValue) ? ((long)lValue).ToString() : Text.Replace(ControlUtil.sDecimalPointSign, "");
                }

                Invalidate();
            }
        }
        public bool AllowNegative
        {
            get { return (mAllowNegative); }
            set
            {
                mAllowNegative = value;

                // Flips the sign of a negative value, e.g. "-4.5" becomes "4.5"; a bare "-" cannot
                // be parsed and is simply dropped.
                if ((!mAllowNegative) && (Text.IndexOf("-") != -1))
                {
                    decimal lValue;
                    Text = decimal.TryParse(Text, out lValue) ? (lValue * decimal.MinusOne).ToString() : Text.Replace("-", "");
                }

                Invalidate();
            }
        }

        public void HandleKeyDown(KeyEventArgs e)
        {
        }

        /// <summary>
        /// Keyboard input is routed through PressButton with the same cell coordinates as a mouse
        /// press, so both paths share the same editing rules.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            // Translate key         
            int lDigit = -1;

            switch (e.KeyCode)
            {
                // Escape and Backspace both press Clear (row 4, column 0). Neither deletes a
                // single character.
                case Keys.Escape:
                    PressButton(4, 0);
                    break;

                case Keys.Back:
                    PressButton(4, 0);
                    break;

                case Keys.D1: lDigit = 1; break;
                case Keys.D2: lDigit = 2; break;
                case Keys.D3: lDigit = 3; break;
                case Keys.D4: lDigit = 4; break;
                case Keys.D5: lDigit = 5; break;
                case Keys.D6: lDigit = 6; break;
                case Keys.D7: lDigit = 7; break;
                case Keys.D8: lDigit = 8; break;
                case Keys.D9: lDigit = 9; break;
                case Keys.D0: PressButton(3, 1); break;

                case Keys.Decimal: PressButton(3, 2); break;
                // Both keys toggle the sign with the "+/-" button. A key press does not check
                // whether negatives are allowed.
                case Keys.Subtract: PressButton(3, 0); break;
                case Keys.Add: PressButton(3, 0); break;
                case Keys.Separator: break;
            }

            
            // Turns a digit into its cell position. For example, 5 gives row 4/3 = 1 and column
            // 4%3 = 1, which is mTextMatrix[1][1] = "5". Zero has its own cell, so it is pressed
            // directly.
            if ((lDigit != -1) && !ReadOnly)
                PressButton((lDigit - 1) / 3, (lDigit - 1) % 3);
        }

        /// <summary>
        /// OnPaint fills the whole client area from the bitmap, so erasing here would only add
        /// flicker.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Do nothing!
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Setup offscreen bitmap
            if (mOffScreenBitmap.Size != ClientSize)
            {
                mOffScreenBitmap.Dispose();
                mOffScreenBitmap = null;
                mOffScreenBitmap = new Bitmap(ClientSize.Width, ClientSize.Height);
            }

            Graphics lGraphics = Graphics.FromImage(mOffScreenBitmap);
            // Draw background
            lGraphics.Clear(BackColor);
            // Draw keypad
            Rectangle lRect = new Rectangle();
            Font lFont = mLib.Arial8Regular;

            Brush lBrush;
            bool lInvert = false;
            // RowCount is 5 when the function row is hidden, so row 5 is neither painted nor
            // hit-tested. The Clear row is skipped here and drawn below as one wide bar.
            for (int lRow = 0; lRow < RowCount(); lRow++)
            {
                if (lRow != ClearRow())
                {
                    for (int lColumn = 0; lColumn < mColumnCount; lColumn++)
                    {
                        lRect = GetCellBounds(lRow, lColumn);
                        // Shrinking each cell by 2 pixels leaves gaps between buttons. The outer
                        // columns are then shifted back outward, so their outer edges sit near the
                        // control border.
                        lRect.Inflate(-2, -2);

                        if (lColumn == 0)
                            lRect.Offset(-2, 0);

                        if (lColumn == mColumnCount - 1)
                            lRect.Offset(2, 0);

                        lBrush = CellBrush(lRow, lColumn, out lInvert);

                        lGraphics.FillRectangle(lBrush, lRect);
                        lGraphics.DrawRectangle(mButtonPen, lRect);

                        String lText = mTextMatrix[lRow][lColumn];

                        SizeF lSize = lGraphics.MeasureString(lText, lFont);
                        Rectangle lTextRect = ControlUtil.GetAlignedRectangle(lRect, (int)lSize.Width + 1, (int)lSize.Height, MyContentAlignment.MiddleCenter);

                        lGraphics.DrawString(lText, lFont, lInvert ? mButtonInverseTextBrush : mButtonTextBrush, lTextRect.X, lTextRect.Y);
                    }
                }
            }
            
            lRect = GetCellBounds(ClearRow(), 0);
            // The Clear bar spans the full width and is shrunk only vertically. HitTest reports
            // column 0 for this row, so its pressed state is (ClearRow, 0).
            lRect.Inflate(0, -2);
            lBrush = IsCurrentCell(ClearRow(), 0) ? mButtonPressedBrush : mButtonBrush;

            lGraphics.FillRectangle(lBrush, lRect);
            lGraphics.DrawRectangle(mButtonPen, lRect);

            String lClearText = mClearText;

            // Center Text.....
            SizeF lClearTextSize = lGraphics.MeasureString(lClearText, lFont);
            Rectangle lClearTextRect = ControlUtil.GetAlignedRectangle(lRect, (int)lClearTextSize.Width + 1, (int)lClearTextSize.Height, MyContentAlignment.MiddleCenter);

            lGraphics.DrawString(lClearText, lFont, mButtonTextBrush, lClearTextRect.X, lClearTextRect.Y);
           

            // Blit to screen
            e.Graphics.DrawImage(mOffScreenBitmap, 0, 0);

            lGraphics.Dispose();
        }

        /// <summary>
        /// Counts the visible rows: 6 with the function row shown, 5 without.
        /// </summary>
        private int RowCount()
        {
            return mShowFLine ? mRowCount : mRowCount - 1;
        }

        private int ClearRow()
        {
            return mRowCount - 2;
        }

        private int FRow()
        {
            return mRowCount - 1;
        }

        private Rectangle GetCellBounds(int row, int column)
        {
            Rectangle lResult = new Rectangle();
            // Integer division spreads the remainder over the rows. With a grid height of 119 and
            // 5 rows, row 2 starts at 2*119/5 = 47 and ends at 3*119/5 = 71, giving a height of
            // 24. Because each row ends where the next one starts, the rows leave no gaps.
            lResult.Y = mGridBounds.Top + (row * mGridBounds.Height / RowCount());
            lResult.Height = (mGridBounds.Top + ((row + 1) * mGridBounds.Height / RowCount())) - lResult.Y;

            if (row != ClearRow())
            {
                lResult.X = mGridBounds.Left + (column * mGridBounds.Width / mColumnCount);
                lResult.Width = (mGridBounds.Left + ((column + 1) * mGridBounds.Width / mColumnCount)) - lResult.X;
            }
            else
            {
                lResult.X = mGridBounds.Left;
                lResult.Width = mGridBounds.Width;
            }

            return (lResult);
        }

        private bool IsCurrentCell(int row, int column)
        {
            return ((row == mCurrentRow) && (column == mCurrentColumn));
        }
        /// <summary>
        /// The checks run in priority order: pressed, then disabled decimal or sign, then the F
        /// colors, then the normal brush. A pressed disabled key therefore still looks pressed. The
        /// outInverseText flag is set only for F1, which gets white text on green.
        /// </summary>
        private Brush CellBrush(int row, int column, out bool outInverseText)
        {
            outInverseText = false;

            if (IsCurrentCell(row, column))
                return (mButtonPressedBrush);

            if (!mAllowDecimal && (mTextMatrix[row][column] == ControlUtil.sDecimalPointSign))
                return (mButtonDisabledBrush);

            if (!mAllowNegative && (mTextMatrix[row][column] == "+/-"))
                return (mButtonDisabledBrush);

            if (mShowFLine && (row == 5)) // F-Buttons
            {
                if (column == 0)
                {
                    outInverseText = true;
                    return (mF1Brush);
                }
                else if (column == 1)
                    return (mF2Brush);
                else
                    return (mF3Brush);
            }

            return (mButtonBrush);
        }

        private bool HitTest(int x, int y, out int row, out int column)
        {
            // This inverts the GetCellBounds formula. A y equal to the grid height gives RowCount,
            // for example 119*5/119 = 5, so it is clamped to the last row. The same clamping is
            // applied to the column below.
            row = (y - mGridBounds.Top) * RowCount() / mGridBounds.Height;

            if (row == RowCount())
                row--;

            if (row != ClearRow())
                column = (x - mGridBounds.Left) * mColumnCount / mGridBounds.Width;
            else
                column = 0;

            if (column == mColumnCount)
                column--;
            
            return (true);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // The grid is one pixel smaller than the client area, so the right and bottom edges
            // drawn by DrawRectangle stay visible.
            mGridBounds = new Rectangle(0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            try
            {
                if (HitTest(e.X, e.Y, out mCurrentRow, out mCurrentColumn))
                {
                    // Deter press on signals and decimal point when not permitted
                    if (!mAllowDecimal && (mTextMatrix[mCurrentRow][mCurrentColumn] == ControlUtil.sDecimalPointSign))
                        mCurrentRow = mCurrentColumn = -1;
                    else if (!mAllowNegative && (mTextMatrix[mCurrentRow][mCurrentColumn] == "+/-"))
                        mCurrentRow = mCurrentColumn = -1;

                    // Repaint
                    Invalidate();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The cell recorded at mouse down is pressed no matter where the pointer is released. The
        /// recorded cell is reset afterwards so the button is drawn as released.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            PressButton(mCurrentRow, mCurrentColumn);
            mCurrentRow = -1;
            mCurrentColumn = -1;
            Invalidate();
        }

        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                // OnTextChanged is raised explicitly after every assignment, including assignments
                // that repeat the current value.
                base.Text = value;
                OnTextChanged(EventArgs.Empty);
            }
        }

        private void PressButton(int row, int column)
        {
            // A negative row or column means no cell was pressed. ReadOnly blocks all presses,
            // including the function buttons.
            if ((row < 0) || (column < 0) || (ReadOnly)) return;

            if (row == FRow())
            {
                if (Func != null)
                    Func(this, column);
            }
            else if ((mTextMatrix.Length > row) && (mTextMatrix[row].Length > column))
            {
                // Either an empty string or the current Text is the starting value. The sign and
                // decimal branches write Text directly and return, skipping the append at the end.
                string lText = mClearOnNextInput ? "" : Text;

                mClearOnNextInput = false;

                string lButtonText = mTextMatrix[row][column];

                if (lButtonText == "+/-")
                {
                    // Sign toggling: "" becomes "-", "-" becomes "", "-" plus the decimal sign
                    // becomes the decimal sign alone, and a parseable value such as 4.5 becomes
                    // -4.5.
                    if (lText == "-") Text = "";
                    else if (lText == "-" + ControlUtil.sDecimalPointSign) Text = ControlUtil.sDecimalPointSign;
                    else if ((lText != "") && (lText != ControlUtil.sDecimalPointSign)) Text = ((-decimal.Parse(lText)).ToString());
                    else Text = ("-");
                    return;
                }
                else if (lButtonText == ControlUtil.sDecimalPointSign)
                {
                    // The decimal sign is appended only once.
                    if (lText.IndexOf(ControlUtil.sDecimalPointSign) == -1) Text = (lText + ControlUtil.sDecimalPointSign);
                    return;
                }
                else if (lButtonText == "Clear") lText = "";
                else if (lText == "0") lText = lButtonText;
                else lText += lButtonText;

                Text = lText;
            }
        }
    }
}
