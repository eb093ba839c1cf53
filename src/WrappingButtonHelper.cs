using System;
using System.Windows.Forms;
using System.Drawing;

public class WrappingButtonHelper
{
    // Non-standard kSizeOFStupidButton so text doesn't wrap
    // if control gets narrower.
    private const int kSizeOFStupidButton = 17;

    public static Size GetTextSize(ButtonBase inButton)
    {
        return GetTextSize(inButton, 0);
    }

    public static Size GetTextSize(ButtonBase inButton, int inHeightToAdd)
    {
      Size retValSize = new Size();

      //can't do this if we have some crazy hosts: -- this happened during initalization of the workflow page
      if (string.IsNullOrEmpty(inButton.Text) || inButton.MaximumSize == Size.Empty) {
        retValSize = Size.Empty;
      } else {
        int imagePadding = 0;
        int extraHeightForImage = 0;
        //add the image's width/height just in case it matters
        if (inButton.Image != null) {
          switch (inButton.TextImageRelation) {
            case TextImageRelation.TextAboveImage:
            case TextImageRelation.ImageAboveText:
              extraHeightForImage = inButton.Image.Height;
              break;

            case TextImageRelation.TextBeforeImage:
            case TextImageRelation.ImageBeforeText:
              imagePadding = inButton.Image.Width;
              break;
          }
        }

          //We can't have a width of 0 b/c it will truncate the text. A width of Int32.Max causes a system Glitch
          //   Use your head and don't Ask me why you can't use TextFormatFlags.SingleLine. It's stupid.
          Size proposedSize = new Size((inButton.MaximumSize.Width - imagePadding - kSizeOFStupidButton),0);

          retValSize = TextRenderer.MeasureText(string.Format("{0}{1}", inButton.Text, " "), inButton.Font, //text + a space in the UI since an extra space is added at some point
                 proposedSize, TextFormatFlags.TextBoxControl | TextFormatFlags.WordBreak);

          retValSize.Width += kSizeOFStupidButton + imagePadding;

          if (retValSize.Height > 0) {
              retValSize.Height += (inHeightToAdd + extraHeightForImage + 10);    //This 10 is stupid also, but makes the text and image look better.
          }
      }
      return retValSize;
    }
}
