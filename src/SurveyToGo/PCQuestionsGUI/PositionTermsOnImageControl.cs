/*
 * Shows a target image below a shelf of stacked term cards and lets the user pin terms onto points
 * of the image by clicking. A click on an eligible point takes the top shelf term, stores the
 * point in bitmap pixel coordinates along with any matched region, animates the term there and
 * notifies listeners. A click where a placed term is found sends that term back to the shelf in
 * its original order and notifies listeners again. In unordered mode no shelf space is reserved
 * and only pins are drawn. OnSizeChanged measures term contents and sets the card geometry and
 * control height that painting and hit tests rely on. The first paint animates terms that already
 * had positions off the shelf.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using SurveyToGo.Logic;
using SurveyToGo.Pocket;

namespace SurveyToGo.PCQuestionsGUI
{
    class PositionTermsOnImageControl : Control
    {

        /// <summary>
        /// Called after a term is pinned to the image, or after it is taken off the image and put
        /// back on the shelf.
        /// </summary>
        public interface TermPositionedListener
        {
            void OnTermPositioned(PositionableContent inTerm);
            void OnTermUnPositioned(PositionableContent inTerm);
        }

        private Bitmap mTargetImage;
        private Bitmap mPinImage;
        /// <summary>
        /// Holds the terms in input order; each term's ShelfIndex is its index in this list.
        /// </summary>
        private List<TermView> mTerms = new List<TermView>();

        /// <summary>
        /// Returns the live list, not a copy.
        /// </summary>
        public List<TermView> GetTerms() { return mTerms; }
            
            
        /// <summary>
        /// Stored in reverse input order, so the last element is the next term to pin. For example,
        /// terms A, B, C give [C, B, A], and the first click pins A.
        /// </summary>
        private List<TermView> mTermsOnShelf = new List<TermView>();

        private bool mIgnoreTransparentRegions;
        private bool mUnorderedMode;

        private Brush mShelfBgPaint;
        private Pen mCardBorderPaint;
        private Brush mCardBgPaint;
        private Brush mCardShadowPaint;
        private Brush mRegionFillPaint;

        private GraphicsPath mCardPath;
        private PositionTopicsOnImageRegions mRegions;
        public PositionTopicsOnImageRegions Regions
        {
            get { return mRegions; }
            set { mRegions = value; }
        }

        private List<TermPositionedListener> mListeners = new List<TermPositionedListener>();

        /// <summary>
        /// Lets the first OnPaint pull terms that already have positions off the shelf and animate
        /// them in.
        /// </summary>
        private bool mFirstDrawing = true;

        private ExecuteEngines.ExecuteQuestion mQuestion;

        /// <summary>
        /// A factor of 1 or less that shrinks term content so the widest card fits the control
        /// width.
        /// </summary>
        private float mTermPaintFactor;

        /// <summary>
        /// The stack indicator is the term count times 4 pixels, capped at 15: 3 terms give 12 and
        /// 5 or more give 15.
        /// </summary>
        private const int sSpacingPerTerm = 4;
        private const int sMaxCardThickness = 15;

        public PositionTermsOnImageControl( ExecuteEngines.ExecuteQuestion inQuestion , Bitmap inTargetImage,
                                            bool inIgnoreTransparentRegions,
                                            bool inUnorderedMode,
                                            PositionTopicsOnImageRegions inAcceptedRegions,
                                            Bitmap inPinImage,
                                            List<PositionableContent> inTerms)
        {
            // Double buffering with full user painting keeps the frequent repaints during
            // animation from flickering.
            this.DoubleBuffered = true;

            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

            mTargetImage = inTargetImage;
            mIgnoreTransparentRegions = inIgnoreTransparentRegions;
            mUnorderedMode = inUnorderedMode;
            mPinImage = inPinImage;
            mQuestion = inQuestion;
            Regions = inAcceptedRegions;

            

            mShelfBgPaint = new SolidBrush(Color.FromArgb(0xff, 0x28, 0x35, 0x93));
            mCardBgPaint = new SolidBrush(Color.FromArgb(0xff, 0xe8, 0xea, 0xf6));
            mCardBorderPaint = new Pen(Color.FromArgb(0xff, 0x5c, 0x6b, 0xc0), 1f);
            mCardShadowPaint = new SolidBrush(Color.FromArgb(0xee, 0x9f, 0xa8, 0xda));

            // A region fill brush exists only when the question defines a fill colour;
            // IsEligableTermPosition also needs this brush before it reports which term occupies a
            // clicked region.
            if (mQuestion.LogicQuestion.PositionTopicsOnImageRegionFillColor.HasValue)
            {
                mRegionFillPaint = new SolidBrush(Color.FromArgb(mQuestion.LogicQuestion.PositionTopicsOnImageRegionFillColor.Value));
            }

            int i = 0;
            foreach (PositionableContent wordpair in inTerms)
            {
                TermView termView = new TermView();
                termView.Term = wordpair;
                termView.ShelfIndex = i++;
                mTerms.Add(termView);
            }

            for (i = mTerms.Count - 1; i >= 0; i--)
            {
                TermView termView = mTerms[i];
                mTermsOnShelf.Add(termView);
            }
        }

        public void AddOnPositionedListener(TermPositionedListener inListener)
        {
            mListeners.Add(inListener);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            PositionTopicsOnImageRegion outRegion;
            TermView outTerm;
            // Cross shows a free spot to pin on, Hand shows a placed term that a click would
            // remove, and Arrow shows a point that is not eligible.
            bool eligible = GetEligiblePinTarget(e.X, e.Y, out outRegion, out outTerm) != null;
            if (eligible)
            {
                this.Cursor = outTerm == null ? Cursors.Cross : Cursors.Hand;
            }
            else
            {
                this.Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// Maps control coordinates to bitmap pixels by subtracting the painted image's origin and
        /// dividing by its scale. For example, an image painted 200 wide at left 50 from a
        /// 400-pixel bitmap has scale 0.5, so a click at x=150 maps to (150-50)/0.5 = 200. Returns
        /// null outside the painted image or at an ineligible point.
        /// </summary>
        private PointF? GetEligiblePinTarget(int inScreenX, int inScreenY, out PositionTopicsOnImageRegion outRegion, out TermView outTerm)
        {
            PointF? result = null;

            outRegion = null;
            outTerm = null;
            Rectangle imageRect = GetPaintedImageBounds();

            if (imageRect.Contains(inScreenX, inScreenY))
            {
                float x = inScreenX;
                float y = inScreenY;
                x -= imageRect.Left;
                y -= imageRect.Top;

                float scale = ((float)imageRect.Width) / (float)mTargetImage.Width;

                x /= scale;
                y /= scale;

                if (IsEligableTermPosition(x, y, out outRegion, out outTerm))
                {
                    result = new PointF(x, y);
                }
            }

            return result;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            PositionTopicsOnImageRegion outRegion;
            TermView outTerm;

            PointF? targetPoint = GetEligiblePinTarget(e.X, e.Y, out outRegion, out outTerm);
            // A free eligible point pins the top shelf term; when the point holds a placed term,
            // the second branch removes that term instead.
            if (targetPoint != null && outTerm == null)
            {
                if (mTermsOnShelf.Count > 0)
                {
                    int index = mTermsOnShelf.Count - 1;
                    var term = mTermsOnShelf[index];
                    mTermsOnShelf.RemoveAt(index);
                    term.Term.Position = targetPoint.Value;
                    AnimateTermToTarget(term, 0);
                    term.Term.Region = outRegion;

                    foreach (var listener in mListeners)
                    {
                        listener.OnTermPositioned(term.Term);
                    }
                }
                else
                {
                    // Only unordered mode reports that no terms are left; in other modes a click
                    // with an empty shelf does nothing.
                    if (mUnorderedMode)
                    {
                        mQuestion.UpdateErrorMsg(UILogic.GetSurveyText(((PocketQuestion)mQuestion).PocketSurvey, Logic.eUIPartsSubType.QuestionPositionTopicsOnImageNoMoreTopics));
                    } // Else: Simply a find_topic_on_image. That's ok.
                }
            }
            else if (outTerm != null)
            {
                outTerm.Term.Position = null;
                outTerm.Term.Region = null;

                // Keeps the shelf sorted by descending ShelfIndex so that the smallest index stays
                // last, on top. For example, returning B(1) to [C(2), A(0)] stops at A, because 1
                // > 0, and gives [C, B, A].
                int insertAt = 0;
                if (mTermsOnShelf.Count > 0)
                {
                    for (insertAt = 0; insertAt < mTermsOnShelf.Count; insertAt++)
                    {
                        if (outTerm.ShelfIndex > mTermsOnShelf[insertAt].ShelfIndex)
                        {
                            break;
                        }
                    }
                }
                mTermsOnShelf.Insert(insertAt, outTerm);
                AnimateTermToTarget(outTerm, 0, true);

                foreach (var listener in mListeners)
                {
                    listener.OnTermUnPositioned(outTerm.Term);
                }

                if (mUnorderedMode)
                {
                    mQuestion.UpdateErrorMsg(String.Empty);
                }
            } 
        }

        /// <summary>
        /// Unordered mode reserves no shelf, so 0 plus 20% padding stays 0. Otherwise a 12-pixel
        /// stack indicator and a 50-pixel card give 62, plus 12 padding, for 74.
        /// </summary>
        private int GetShelfHeight()
        {
            int height = mUnorderedMode ? 0 : GetStackIndicatorHeight() + GetCardHeight();
            int padding = (int)(0.2f * height);
            height += padding;

            return height;
        }

        /// <summary>
        /// inX and inY are bitmap coordinates, so the on-screen pin size is divided by the scale to
        /// get a bitmap-space box centred on each position; the first term in list order that
        /// contains the point is returned.
        /// </summary>
        private bool IsInsidePositionedTerm(float inX, float inY, out TermView outTerm)
        {
            bool result = false;
            outTerm = null;

            foreach (var term in mTerms)
            {
                if (term.Term.Position != null)
                {
                    Rectangle imageRect = GetPaintedImageBounds();

                    float scale = (float)imageRect.Width / (float)mTargetImage.Width;

                    float pinImageWidth = mPinImage.Width / scale;
                    float pinImageHeight = mPinImage.Height / scale;

                    Rectangle bounds = new Rectangle((int)(term.Term.Position.Value.X - pinImageWidth/2), (int)(term.Term.Position.Value.Y - pinImageHeight/2), (int)pinImageWidth, (int)pinImageHeight);

                    result = bounds.Contains((int)inX, (int)inY);
                    if (result)
                    {
                        outTerm = term;
                        break;
                    }
                }
            }

            return result;
        }

        private bool IsEligableTermPosition(float x, float y, out PositionTopicsOnImageRegion outRegion, out TermView outTerm)
        {
            bool result = true;
            outRegion = null;
            outTerm = null;

            // In unordered mode a hit on an existing pin wins outright; otherwise the point is
            // tested for opacity and region membership.
            if (mUnorderedMode)
            {
                result = IsInsidePositionedTerm(x, y, out outTerm);
            }
            if (!mUnorderedMode || !result)
            {
                result = true;
                if (mIgnoreTransparentRegions)
                {
                    // A fully transparent pixel rejects the point when transparent regions are
                    // ignored.
                    result = (mTargetImage.GetPixel((int)x, (int)y).A > 0);
                }
                if (Regions != null && Regions.Regions != null && Regions.Regions.Count > 0)
                {
                    bool foundRegion = false;
                    Point p = new Point((int)x, (int)y);
                    foundRegion = Regions.FindRegion(p, out outRegion);
                    // When regions are defined, the point must lie in one of them; a term already
                    // in that region is reported, but only when a fill brush exists.
                    if (foundRegion && outRegion != null && mRegionFillPaint != null)
                    {
                        foreach (var term in mTerms)
                        {
                            if (term.Term.Region != null && outRegion.Index == term.Term.Region.Index)
                            {
                                outTerm = term;
                                break;
                            }
                        }
                    }
                    result &= foundRegion;
                }
            }

            return result;
        }

      

        /// <summary>
        /// Animates the term's Journey from 0 to 1, or from 1 to 0 when unpositioning, over 400 ms,
        /// and repaints at each step; a non-zero delay starts it from a one-shot WinForms timer.
        /// </summary>
        private void AnimateTermToTarget(TermView inTerm, int startDelay, bool inUnPosition = false)
        {
            ControlLib.Pocket.ValueAnimator animator = new ControlLib.Pocket.ValueAnimator(inUnPosition ? 1 : 0, inUnPosition ? 0 : 1, TimeSpan.FromMilliseconds(400), (float value) =>
                {
                    inTerm.Journey = value;
                    Invalidate();
                });

            if (startDelay == 0)
            {
                animator.Start();
            }
            else
            {
                System.Windows.Forms.Timer t = new Timer();
                t.Tick += (a, b) =>
                {
                    t.Stop();
                    animator.Start();
                };
                t.Interval = startDelay;
                t.Start();
            }
        }

        private static float sPaddingFactor = 0.4f; // 40% on each side of the TermView.

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            int width = this.Width;
            var height = this.Height;
            int maxHeight = 0;
            int maxWidth = 0;
           

            foreach (var term in mTerms)
            {
                SizeF size = term.Term.Content.Measure();
                maxWidth = Math.Max(maxWidth, (int)size.Width);
                maxHeight = Math.Max(maxHeight, (int)size.Height);
                term.ContentSize = size;
            }

            // The widest term plus 40% of the tallest term's height on each side must fit the
            // width. For example, 300 wide and 50 high needs 340; with a 272-pixel control the
            // factor is 0.8, giving mMaxTermHeight 40 and mMaxTermWidth 272.
            float termPaintFactor = 1.0f;
            float pptSurfaceArea = maxWidth + sPaddingFactor * maxHeight * 2.0f;
            if (pptSurfaceArea > width)
            {
                termPaintFactor = (float)width / pptSurfaceArea;
            }

            mTermPaintFactor = termPaintFactor;
            mMaxTermHeight = (int)(maxHeight * termPaintFactor);
            mMaxTermWidth = (int)(pptSurfaceArea * termPaintFactor);

            int cardHeight = GetCardHeight();

            if (mCardPath != null)
            {
                mCardPath.Dispose();
                mCardPath = null;
            }

            if (mTerms.Count > 0)
            {
                using (Graphics g = Graphics.FromHwnd(this.Handle))
                {
                    // The card path is centred horizontally, and its corner size is 30% of the
                    // card height.
                    mCardPath = CreateRoundRectPath(g, new Rectangle((Width - mMaxTermWidth) / 2, 0, mMaxTermWidth, cardHeight), (int)(0.3 * cardHeight), 1.0f);
                }
            }

            float forwardScale;
            // The control height is set to the bottom of the image laid out for
            // MaximumSize.Height, so the control ends where the painted image ends.
            var rect = CalcPaintedImageBounds(MaximumSize.Height, out forwardScale);
            Height = rect.Bottom;
        }

        private int mMaxTermHeight;
        private int mMaxTermWidth;

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.InterpolationMode = InterpolationMode.HighQualityBicubic; // Looks nice when scaling

            // Terms with positions are taken off the shelf and animated in with staggered delays
            // of 300, 500, 700 ms and so on, starting from the last term.
            if (mFirstDrawing)
            {
                mFirstDrawing = false;
                int delay = 300;
                for (int i = mTerms.Count - 1; i >= 0; i--)
                {
                    TermView term = mTerms[i];
                    if (term.Term.Position != null)
                    {
                        mTermsOnShelf.Remove(term);
                        AnimateTermToTarget(term, delay);
                        delay += 200;
                    }
                }
            }

            DrawShelf(g);

            var width = this.Width;

            float forwardScale;
            var imageRect = CalcPaintedImageBounds(Height, out forwardScale);

            g.DrawImage(mTargetImage, imageRect);

            int cardHeight = GetCardHeight();
            float cardThickness = GetCardThickness();
            float stackIndicatorHeight = GetStackIndicatorHeight();

            // The ShelfIndex of the top shelf card tells each term whether it is in the stack;
            // Int32.MaxValue is used when the shelf is empty.
            int stackTopShelfIndex = mTermsOnShelf.Count > 0 ? mTermsOnShelf[mTermsOnShelf.Count -1].ShelfIndex : Int32.MaxValue;

            float paintScale = ((float)imageRect.Width) / (float)mTargetImage.Width; 
            // Draws from the last term to the first, so earlier terms are painted over later ones.
            for ( int i = mTerms.Count-1; i >= 0 ; i-- ) 
            {
                TermView wordPair = mTerms[i];
                if (mUnorderedMode)
                {
                    wordPair.Draw(g, mPinImage, paintScale, imageRect, forwardScale, mRegionFillPaint);
                }
                else
                {
                    wordPair.Draw(g, mCardPath, cardHeight, width, mMaxTermWidth, cardThickness, stackIndicatorHeight, stackTopShelfIndex, mCardBgPaint, mCardBorderPaint, mCardShadowPaint, mTermPaintFactor, mPinImage, paintScale, imageRect, forwardScale, mRegionFillPaint);
                }
            } // for each word pair.
        }

        private Rectangle GetPaintedImageBounds()
        {
            float dummy;
            return CalcPaintedImageBounds(this.Height, out dummy);
        }

        private Rectangle CalcPaintedImageBounds(int inMaxControlHeight, out float outImageScale)
        {
            int shelfHeight = GetShelfHeight();

            int width = this.Width;
            int height = inMaxControlHeight - shelfHeight;
            int bitmapWidth = mTargetImage.Width;
            int bitmapHeight = mTargetImage.Height;
            float controlAspectRatio = (float)width / (float)height;
            float bitmapAspectRatio = (float)bitmapWidth / (float)bitmapHeight;
            // Fits the bitmap into the area below the shelf while keeping its aspect ratio. For
            // example, an 800x400 bitmap (aspect 2) in a 400x300 area (aspect 1.33) is wider, so
            // it scales by width to 0.5 and paints 400x200. A taller bitmap scales by height and
            // is centred horizontally, and the top of the image always sits right under the shelf.
            outImageScale = bitmapAspectRatio < controlAspectRatio ? (float)height / (float)bitmapHeight : (float)width / (float)bitmapWidth;
            float paintedWidth = bitmapWidth * outImageScale;
            float paintedHeight = bitmapHeight * outImageScale;
            Rectangle imageRect = new Rectangle { X = (int)((width - paintedWidth) / 2), Y = shelfHeight, Width = (int)paintedWidth, Height = (int)paintedHeight };

            return imageRect;
        }

        /// <summary>
        /// Spreads the stack indicator height over the terms: 5 terms give 15/5 = 3 pixels each.
        /// </summary>
        private float GetCardThickness()
        {
            return ((float)Math.Min(mTerms.Count * sSpacingPerTerm, sMaxCardThickness)) / ((float)mTerms.Count);
        }

        private int GetStackIndicatorHeight()
        {
            return Math.Min(mTerms.Count * sSpacingPerTerm, sMaxCardThickness);
        }

        /// <summary>
        /// The padding is 40% of mMaxTermHeight above and below the content, plus one more padding:
        /// 40 gives 16 + (40 + 32) = 88.
        /// </summary>
        private int GetCardHeight()
        {
            int cardPadding = (int)(sPaddingFactor * mMaxTermHeight);
            int cardContentHeight = mMaxTermHeight + cardPadding * 2;
            return cardPadding + cardContentHeight;
        }

        private int DrawShelf(Graphics inCanvas)
        {
            return GetStackIndicatorHeight() + GetCardHeight();
        }

        private GraphicsPath CreateRoundRectPath(Graphics inCanvas, Rectangle inBounds, int inCornerRadius, float inPenWidth)
        {
            // Shrinks the bounds by the rounded-up pen width so that the stroke stays inside the
            // requested rectangle.
            int shaveRadius = (int)Math.Ceiling(inPenWidth);
            inBounds = Rectangle.Inflate(inBounds, -shaveRadius, -shaveRadius);
            GraphicsPath path = new GraphicsPath();

            // Each corner arc uses an ellipse box inCornerRadius wide, so the visible rounding
            // radius is half that value.
            path.AddArc(inBounds.X, inBounds.Y, inCornerRadius, inCornerRadius, 180, 90);
            path.AddArc(inBounds.X + inBounds.Width - inCornerRadius, inBounds.Y, inCornerRadius, inCornerRadius, 270, 90);
            path.AddArc(inBounds.X + inBounds.Width - inCornerRadius, inBounds.Y + inBounds.Height - inCornerRadius, inCornerRadius, inCornerRadius, 0, 90);
            path.AddArc(inBounds.X, inBounds.Y + inBounds.Height - inCornerRadius, inCornerRadius, inCornerRadius, 90, 90);
            path.CloseAllFigures();

            return path;
        }

        /// <summary>
        /// Releases the brushes, pen and card path that this control created itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            mShelfBgPaint.Dispose();
            mCardBorderPaint.Dispose();
            mCardBgPaint.Dispose();
            mCardShadowPaint.Dispose();
            if (mRegionFillPaint != null)
            {
                mRegionFillPaint.Dispose();
            }
            if (mCardPath != null)
            {
                mCardPath.Dispose();
            }
        }
    }
}
