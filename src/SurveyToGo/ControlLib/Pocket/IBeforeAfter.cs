/*
 * Interfaces for a control that can show text before and after its input, layered as a base
 * control contract, a text-box contract and a numeric contract that adds range and value. They
 * repeat common Windows Forms members so callers can place, size, focus and read such a control
 * without knowing its concrete type.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace SurveyToGo.ControlLib.Pocket
{
    public interface IBeforeAfterControl
    {
        /// <summary>
        /// Gives access to a real Control where callers need members this interface does not
        /// expose.
        /// </summary>
        Control Ctrl { get; }
        Control Parent { get; set; }
        int Height { get; set; }
        int Width { get; set; }
        Point Location { get; set; }
        string AfterText { get; set; }
        int Left { get; set; }
        int Right { get; }
        int Top { get; set; }
        int Bottom { get; }
        ContextMenu ContextMenu { get; set; }
        string BeforeText { get; set; }
        bool Focus();
        Font Font { get; set; }
        event EventHandler GotFocus;

        string Text { get; set; }
        event EventHandler TextChanged;

        bool Visible { get; set; }
        Padding Margin { get; set; }

        void Dispose();

        bool Focused { get; }
        Size MaximumSize { get; set; }
        bool SupportsBeforeAfter { get; }
        Rectangle Bounds { get; set; }
        AnchorStyles Anchor { get; set; }
    }
    public interface IBeforeAfterTextBox : IBeforeAfterControl
    {
        bool AcceptsReturn { get; set; }
        event KeyPressEventHandler KeyPress;
        bool Multiline { get; set; }
        char PasswordChar { get; set; }
        ScrollBars ScrollBars { get; set; }
        void Select(int start, int length);
        bool ShortcutsEnabled { get; set; }
        bool WordWrap { get; set; }
        BorderStyle BorderStyle { get; set; }
        void SelectAll();
        bool ReadOnly { get; set; }
    }
    public interface IBeforeAfterNumeric : IBeforeAfterTextBox, IBeforeAfterControl
    {
        eSPNumEditType InputType { get; set; }
        void SetValue(decimal dec);
        decimal Min { get; set; }
        decimal Max { get; set; }
        /// <summary>
        /// Value has no setter here, so SetValue is the only way this contract offers to change it.
        /// </summary>
        decimal Value { get; }
        bool AllowThousands { get; set; }
    }
}
