/*
 * A ComboBox that meets IBeforeAfterControl while offering no before/after text. It has no
 * constructor of its own and no extra state. Each explicit interface member forwards to the
 * matching inherited ComboBox member, so code that lays out controls through the interface works
 * on the combo box directly.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace SurveyToGo.ControlLib.Pocket
{
    public class SimpleComboBox: ComboBox, IBeforeAfterControl
    {
        #region IBeforeAfter Members

        /// <summary>
        /// Returns this combo box, so callers holding only the interface can still use it as a
        /// Control.
        /// </summary>
        public Control Ctrl
        {
            get { return this; }
        }

        /// <summary>
        /// Always empty, and the setter ignores what it is given, matching SupportsBeforeAfter
        /// returning false.
        /// </summary>
        public string AfterText
        {
            get
            {
                return string.Empty;
            }
            set
            {

            }
        }

        public string BeforeText
        {
            get
            {
                return string.Empty;
            }
            set
            {

            }
        }

        /// <summary>
        /// False signals that this control has no before/after text to show.
        /// </summary>
        public bool SupportsBeforeAfter
        {
            get { return false; }
        }

        #endregion

        #region IBeforeAfterControl Members

        /// <summary>
        /// Every member in this region is an explicit implementation that passes straight through
        /// to base, so it is visible only through an IBeforeAfterControl reference.
        /// </summary>
        Control IBeforeAfterControl.Parent
        {
            get
            {
                return base.Parent;
            }
            set
            {
                base.Parent = value;
            }
        }

        int IBeforeAfterControl.Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                base.Height = value;
            }
        }

        int IBeforeAfterControl.Width
        {
            get
            {
                return base.Width;
            }
            set
            {
                base.Width = value;
            }
        }

        Point IBeforeAfterControl.Location
        {
            get
            {
                return base.Location;
            }
            set
            {
                base.Location = value;
            }
        }

        int IBeforeAfterControl.Left
        {
            get
            {
                return base.Left;
            }
            set
            {
                base.Left = value;
            }
        }

        /// <summary>
        /// Get-only, because the Control property it reads has no setter.
        /// </summary>
        int IBeforeAfterControl.Right
        {
            get
            {
                return base.Right;
            }
        }

        int IBeforeAfterControl.Top
        {
            get
            {
                return base.Top;
            }
            set
            {
                base.Top = value;
            }
        }

        int IBeforeAfterControl.Bottom
        {
            get
            {
                return base.Bottom;
            }
        }

        bool IBeforeAfterControl.Focus()
        {
            return base.Focus();
        }

        /// <summary>
        /// Handlers added through the interface join the control's own GotFocus event and fire
        /// along with any attached directly.
        /// </summary>
        event EventHandler IBeforeAfterControl.GotFocus
        {
            add
            {
                base.GotFocus += value;
            }
            remove
            {
                base.GotFocus -= value;
            }
        }

        /// <summary>
        /// Forwards to the base TextChanged event, which a ComboBox also raises when a different
        /// item's text is shown.
        /// </summary>
        event EventHandler IBeforeAfterControl.TextChanged
        {
            add
            {
                base.TextChanged += value;
            }
            remove
            {
                base.TextChanged -= value;
            }

        }

        bool IBeforeAfterControl.Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                base.Visible = value;
            }
        }

        Padding IBeforeAfterControl.Margin
        {
            get
            {
                return base.Margin;
            }
            set
            {
                base.Margin = value;
            }
        }

        #endregion

    }
}
