namespace DataGridViewRichTextBox
{
    using System;
    using System.Drawing;
    using System.Drawing.Printing;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    public class RichTextBoxPrinter
    {
        private const double anInch = 14.4;
        private const int WM_USER = 1024;
        private const int EM_FORMATRANGE = 1081;

        [DllImport("USER32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wp, IntPtr lp);

        /// <summary>
        ///  Renders a character range of a RichTextBox into the page described by the event args.
        /// </summary>
        /// <param name="charFrom">Starting point to print from</param>
        /// <param name="charTo">Ending point of the print range</param>
        public static int Print(IntPtr richTextBoxHandle, int charFrom, int charTo, PrintPageEventArgs e)
        {
            //Calculate the area to render and print
            RECT rectToPrint;
            rectToPrint.Top = (int)(e.MarginBounds.Top * RichTextBoxPrinter.anInch);
            rectToPrint.Bottom = (int)(e.MarginBounds.Bottom * RichTextBoxPrinter.anInch);
            rectToPrint.Left = (int)(e.MarginBounds.Left * RichTextBoxPrinter.anInch);
            rectToPrint.Right = (int)(e.MarginBounds.Right * RichTextBoxPrinter.anInch);

            //Calculate the size of the page
            RECT rectPage;
            rectPage.Top = (int)(e.PageBounds.Top * RichTextBoxPrinter.anInch);
            rectPage.Bottom = (int)(e.PageBounds.Bottom * RichTextBoxPrinter.anInch);
            rectPage.Left = (int)(e.PageBounds.Left * RichTextBoxPrinter.anInch);
            rectPage.Right = (int)(e.PageBounds.Right * RichTextBoxPrinter.anInch);
            IntPtr hdc = e.Graphics.GetHdc();

            FORMATRANGE fmtRange = new FORMATRANGE();
            fmtRange.chrg.cpMax = charTo;				            //Indicate character from to character to 
            fmtRange.chrg.cpMin = charFrom;
            fmtRange.hdc = hdc;                    //Use the same DC for measuring and rendering
            fmtRange.hdcTarget = hdc;              //Point at printer hDC
            fmtRange.rc = rectToPrint;             //Indicate the area on page to print
            fmtRange.rcPage = rectPage;            //Indicate size of page

            IntPtr res = IntPtr.Zero;
            IntPtr wparam = IntPtr.Zero;
            wparam = new IntPtr(1);

            //Get the pointer to the FORMATRANGE structure in memory
            IntPtr lparam = IntPtr.Zero;
            lparam = Marshal.AllocCoTaskMem(Marshal.SizeOf(fmtRange));
            Marshal.StructureToPtr(fmtRange, lparam, false);

            //Send the rendered data for printing 		
            res = SendMessage(richTextBoxHandle, RichTextBoxPrinter.EM_FORMATRANGE, wparam, lparam);

            //Free the block of memory allocated
            Marshal.FreeCoTaskMem(lparam);

            //Release the device context handle obtained by a previous call
            e.Graphics.ReleaseHdc(hdc);

            //res contains the character number of the first character that was not printed
            SendMessage(richTextBoxHandle, RichTextBoxPrinter.EM_FORMATRANGE, IntPtr.Zero, IntPtr.Zero);
            return res.ToInt32();
        }

        /// <summary>
        /// Converts Text to an image; useful for pdf 
        /// </summary>
        /// <param name="ctl">the source RichTextBox control</param>
        /// <param name="width">width of the resulting image</param>
        /// <param name="height">height of the resulting image</param>
        /// <returns></returns>
        public static Image Print(RichTextBox ctl, int width, int height)
        {
            Image image = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(image))
            {
                width = (int)((width * 100) / image.HorizontalResolution);
                height = (int)((height * 100) / image.VerticalResolution);
                Rectangle marginBounds = new Rectangle(0, 0, width, height);
                Rectangle pageBounds = new Rectangle(0, 0, width, height);
                PrintPageEventArgs ev = new PrintPageEventArgs(g, marginBounds, pageBounds, null);
                Print(ctl.Handle, 0, ctl.Text.Length, ev);
            }
            return image;
        }

        private struct CHARRANGE
        {
            public int cpMin;
            public int cpMax;
        }

        private struct FORMATRANGE
        {
            public IntPtr hdc;
            public IntPtr hdcTarget;
            public RECT rc;
            public RECT rcPage;
            public CHARRANGE chrg;
        }

        private struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }
    }
}
