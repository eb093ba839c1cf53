/*
 * Removes a PictureBox from its parent and paints its image directly in the parent's Paint
 * handler. A color key makes pixels within a color range transparent against the parent's own
 * drawing. Image and Visible invalidate the area at Bounds, but setting Bounds does not repaint.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace SurveyToGo.ControlLib.Pocket
{
    public sealed class PictureBoxUsurper
    {
        private Rectangle mBounds;
        private Image mImage;
        private Control mForm;
        private ImageAttributes mImageAttributes;
        private bool mVisible = true;

        public PictureBoxUsurper( PictureBox pictureBox, Color inLowCol, Color inUpCol )
        {
            mBounds = pictureBox.Bounds;
            mImage = pictureBox.Image;

            // The picture box must already have a parent. That parent stays subscribed to Paint
            // for the lifetime of this object.
            mForm = pictureBox.Parent;
            mForm.Paint += new PaintEventHandler( Paint );
            mForm.Controls.Remove( pictureBox );

            mImageAttributes = new ImageAttributes( );
            // Pixels with colors between inLowCol and inUpCol are not drawn.
            mImageAttributes.SetColorKey( inLowCol, inUpCol );

            mVisible = pictureBox.Visible;
        }

        public Image Image
        {
            get { return ( mImage ); }
            set
            {
                mImage = value;
                mForm.Invalidate( mBounds );
            }
        }

        public bool Visible
        {
            get { return ( mVisible ); }
            set
            {
                mVisible = value;
                mForm.Invalidate( mBounds );
            }
        }

        private void Paint( object sender, PaintEventArgs e )
        {
            if ( mVisible && mImage != null )
            {
                // The source rectangle is the image's top-left area at the size of the bounds, so
                // the image is drawn at 1:1 scale and cropped, not stretched.
                e.Graphics.DrawImage( mImage, mBounds, 0, 0, mBounds.Width, mBounds.Height, GraphicsUnit.Pixel, mImageAttributes );

            }
        }

        public void Refresh( )
        {
            mForm.Invalidate( mBounds );
        }

        public Rectangle Bounds
        {
            get { return ( mBounds ); }
            set { mBounds = value; }
        }
    }
}
