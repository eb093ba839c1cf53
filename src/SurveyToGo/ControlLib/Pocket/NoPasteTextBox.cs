/*
 * A TouchTextBox that ignores the Ctrl+V and Shift+Insert paste shortcuts and otherwise behaves as
 * its base. It implements IBeforeAfterTextBox and IBeforeAfterControl by reporting no before/after
 * support and forwarding each explicit interface member to the matching inherited member. Those
 * explicit members are reached only through an interface reference, where they act exactly like
 * the ordinary inherited ones. Before and after text always read as empty, and values written to
 * them are dropped.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace SurveyToGo.ControlLib.Pocket
{
    public class NoPasteTextBox : SurveyToGo.ControlLib.TouchTextBox.TouchTextBox, IBeforeAfterTextBox, IBeforeAfterControl
    {

		#region Constructors
		/// <summary>
		/// inTouchEnabled goes straight to the TouchTextBox constructor; this class keeps no state
		/// of its own.
		/// </summary>
		public NoPasteTextBox(bool inTouchEnabled) : base(inTouchEnabled){}

		#endregion

        #region Methods

        /// <summary>
        /// Returning true marks the key as handled, so the base never processes it and no paste
        /// occurs. The match is exact: Ctrl+Shift+V is Control|Shift|V, not Control|V, so it falls
        /// through to the base.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == (Keys.Control | Keys.V) || keyData == (Keys.Shift | Keys.Insert))//Paste is Ctrl-V or Shift-Insert
                return true;

            return base.ProcessCmdKey(ref msg, keyData);
        }

        #endregion


        #region IBeforeAfter Members



        /// <summary>
        /// Hands back the box itself so a caller holding only the interface can reach the full
        /// Control.
        /// </summary>
        public Control Ctrl
        {
            get { return this; }
        }

        /// <summary>
        /// Reads as empty and the setter discards its value, in line with SupportsBeforeAfter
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
        /// False tells callers this box carries no before/after text, so AfterText and BeforeText
        /// hold nothing useful.
        /// </summary>
        public bool SupportsBeforeAfter
        {
            get { return false; }
        }

        #endregion

        #region IBeforeAfterControl Members

        /// <summary>
        /// Each IBeforeAfterTextBox member below only forwards to the inherited TextBox member of
        /// the same name and adds no behavior.
        /// </summary>
        bool IBeforeAfterTextBox.AcceptsReturn
        {
            get
            {
                return base.AcceptsReturn;
            }
            set
            {
                base.AcceptsReturn = value;
            }
        }

        /// <summary>
        /// Handlers added through the interface land on the control's own KeyPress event. Removing
        /// one needs an equal delegate, as with any event.
        /// </summary>
        event KeyPressEventHandler IBeforeAfterTextBox.KeyPress
        {
            add
            {
                base.KeyPress += value;
            }
            remove
            {

                base.KeyPress -= value; ;
            }
        }

        char IBeforeAfterTextBox.PasswordChar
        {
            get
            {
                return base.PasswordChar;
            }
            set
            {
                base.PasswordChar = value;
            }
        }

        ScrollBars IBeforeAfterTextBox.ScrollBars
        {
            get
            {
                return base.ScrollBars;
            }
            set
            {
                base.ScrollBars = value;
            }
        }

        void IBeforeAfterTextBox.Select(int start, int length)
        {
            base.Select(start, length);
        }

        bool IBeforeAfterTextBox.WordWrap
        {
            get
            {
                return base.WordWrap;
            }
            set
            {
                base.WordWrap = value;
            }
        }

        BorderStyle IBeforeAfterTextBox.BorderStyle
        {
            get
            {
                return base.BorderStyle;
            }
            set
            {
                base.BorderStyle = value;
            }
        }

        void IBeforeAfterTextBox.SelectAll()
        {
            base.SelectAll();
        }

        bool IBeforeAfterTextBox.ReadOnly
        {
            get
            {
                return base.ReadOnly;
            }
            set
            {
                base.ReadOnly = value;
            }
        }

        /// <summary>
        /// The layout members forward to base, so code that sizes or places controls through
        /// IBeforeAfterControl moves this box directly.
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
        /// Get-only, because the Control property it forwards to cannot be set; the same holds for
        /// Bottom.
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
        /// Subscriptions made through the interface go onto the base event, so they fire together
        /// with handlers attached directly to the control.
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

        /// <summary>
        /// Hiding through the interface hides the box itself; there is no separate before/after
        /// label to keep in step.
        /// </summary>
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
