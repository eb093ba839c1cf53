/*
 * Lays out ranking buttons in a grid-style drop target as a near-square grid of equal cells.
 * Buttons show their picture as a background image while inside and get it back in the foreground
 * when they leave. ReorderControls recomputes every button's size and position from the control's
 * current size and button count.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SurveyToGo.Logic;

namespace SurveyToGo.PCQuestionsGUI.RankScale
{
    public class GridTopicsDropControl : TopicsDropControl
    {
        public GridTopicsDropControl(PocketQuestion inQuestion, Answer inAnswer, DragEventHandler inDragDrop, Boolean inIgnoreMinimum) : base(inQuestion, inAnswer, inDragDrop, inIgnoreMinimum) { }

        public override void ReorderControls()
        {
            // Only controls past mStartingControlIndex count toward the grid; with none, nothing
            // is laid out.
            Int32 _colCount = this.Controls.Count - this.mStartingControlIndex;

            if (_colCount > 0)
            {
                // For 5 buttons there are ceil(sqrt(5)) = 3 columns and ceil(5/3) = 2 rows; height
                // is also divided by columns, so a 200-pixel-high control gives cells (200-10)/3 =
                // 63 high.
                Int32 _cols = (Int32)Math.Ceiling(Math.Sqrt(_colCount));
                Int32 _currentColumn = 0;
                Int32 _buttonWidth = (this.Width - 10) / _cols;
                Int32 _buttonHeight = (this.Height - 10) / _cols;
                Int32 _left = 5;
                Int32 _numberOfRows = (Int32)Math.Ceiling((Single)_colCount / _cols);
                // Centers the rows vertically: with 2 rows of 63 in 200 pixels, the first row
                // starts at (200-126)/2 = 37.
                Int32 _top = (this.Height - _buttonHeight * _numberOfRows) / 2;

                foreach (Control _c in this.Controls)
                {
                    if (_c is ExtendedWrappingButton)
                    {
                        ExtendedWrappingButton _btn = (ExtendedWrappingButton)_c;
                        _btn.AutoSize = false;
                        _c.Size = new Size(_buttonWidth, _buttonHeight);
                        // The first button keeps the starting cell; each later one moves one cell
                        // right, or wraps to a new row when the counter reaches a multiple of the
                        // column count.
                        if (_currentColumn != 0)
                        {
                            if (_currentColumn % _cols == 0)
                            {
                                _left = 5;
                                _top += _buttonHeight;
                            }
                            else
                            {
                                _left += _buttonWidth;
                            }
                        }
                        _c.Top = _top;
                        _c.Left = _left;
                        _currentColumn++;

                        //see if image needs to be resized.
                        if (_btn.BackgroundImage != null)
                        {
                            // An image smaller than the cell in both dimensions is centered at its
                            // own size; otherwise it is zoomed to fit.
                            if(_btn.Height > _btn.BackgroundImage.Height && _btn.Width > _btn.BackgroundImage.Width)
                                _btn.BackgroundImageLayout = ImageLayout.Center;
                            else
                                _btn.BackgroundImageLayout = ImageLayout.Zoom;
                        }
                    }
                }
            }
        }

        public override void AddControl(ExtendedWrappingButton inButton)
        {
            base.AddControl(inButton);
            inButton.AutoSize = false;

            if (inButton.Image != null)
            {
                // Moving the image to the background and clearing the text leaves the fixed-size
                // button showing only the scaled picture.
                inButton.BackgroundImage = inButton.Image;
                inButton.Image = null;

                //must have enough room for text that is entered, so center if large enough.
                if (inButton.Height > inButton.BackgroundImage.Height && inButton.Width > inButton.BackgroundImage.Width)
                    inButton.BackgroundImageLayout = ImageLayout.Center;
                else
                    inButton.BackgroundImageLayout = ImageLayout.Zoom;

                inButton.Text = String.Empty;
            }
        }

        public override Boolean RemoveControl(ExtendedWrappingButton inButton)
        {
            // Only when the base removal succeeds does the button return to auto-sizing, with its
            // image back in the foreground and its text restored from TextBackup.
            if (base.RemoveControl(inButton))
            {
                inButton.AutoSize = true;
                if (inButton.BackgroundImage != null)
                {
                    inButton.Image = inButton.BackgroundImage;
                    inButton.BackgroundImage = null;
                    inButton.Text = inButton.TextBackup;
                }

                return true;
            }
            else
                return false;
        }
    }
}
