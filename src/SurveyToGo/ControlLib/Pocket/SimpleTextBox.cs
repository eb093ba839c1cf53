/*
 * A TouchTextBox that implements IBeforeAfterTextBox and IBeforeAfterControl while supporting no
 * before/after text. Unlike NoPasteTextBox it leaves key handling to the base class, so pasting
 * works normally. Each explicit interface member passes straight through to the inherited TextBox
 * or Control member. Callers that know the box only by interface therefore get the same behavior
 * as direct callers.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace SurveyToGo.ControlLib.Pocket
{
    public class SimpleTextBox: SurveyToGo.ControlLib.TouchTextBox.TouchTextBox, IBeforeAfterTextBox, IBeforeAfterControl
    {
        /// <summary>
        /// The touch flag goes straight to the TouchTextBox constructor; nothing else is set up
        /// here.
        /// </summary>
        public SimpleTextBox(bool inTouchEnabled) : base(inTouchEnabled) { }

        #region IBeforeAfter Members



        /// <summary>
        /// Returns this text box, so interface-only callers can treat it as a Control.
        /// </summary>
        public Control Ctrl
        {
            get { return this; }
        }

        /// <summary>
        /// Always empty, and assignments are dropped, which is consistent with SupportsBeforeAfter
        /// being false.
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
        /// False tells callers not to expect before/after text from this box.
        /// </summary>
        public bool SupportsBeforeAfter
        {
            get { return false; }
        }

        #endregion

        #region IBeforeAfterControl Members

        /// <summary>
        /// The IBeforeAfterTextBox members below only forward to the inherited text box members and
        /// add no logic.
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
        /// Subscriptions made through the interface attach to the base KeyPress event.
        /// Unsubscribing needs an equal delegate.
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

        /// <summary>
        /// Passes start and length to the base Select unchanged, so any range checks are those of
        /// the base text box.
        /// </summary>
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
        /// The layout members forward to base, so positioning done through IBeforeAfterControl acts
        /// on this box itself.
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
        /// Handlers added through the interface go onto the base GotFocus event and run alongside
        /// any attached directly.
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
        /// The base TextChanged event fires for typed and programmatic text changes alike, and
        /// interface subscribers receive both.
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

        /// <summary>
        /// Margin passes through to base, so flow or table layouts see the same spacing whether it
        /// is set directly or through the interface.
        /// </summary>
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
