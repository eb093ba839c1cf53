using System.Drawing;
using System.Drawing.Drawing2D;
using SurveyToGo.ControlLib.Pocket;

namespace SurveyToGo.PCQuestionsGUI
{
    class TermView
    {
        public PositionableContent Term;
        public SizeF ContentSize;
        public int ShelfIndex;
        public float Journey;
        public void Draw(
            Graphics inCanvas,
            Image inPinImage,
            float inDisplayedVsPhysicalImageScale,
            Rectangle inTargetImageBounds,
            float inPinScale,
            System.Drawing.Brush inRegionFillPaint)
        {
            if (Term.Position != null)
            {
                //Stage: mostly flying, but at last moment turning into pin, at first turning from pin.
                float pinnedness = 0f; //0 means ENTIRELY just card. 1 means just pin.
                float pinStage = 0.75f; //When Journey crosses this threshold we start going to pin, with pinnedness increasing proportionally.
                if (Journey > pinStage)
                    pinnedness = (Journey - pinStage) / (1 - pinStage);

                if (pinnedness > 0.02f && inRegionFillPaint == null)
                {

                    float pinWidth = pinnedness * inPinImage.Width * inPinScale;
                    float pinHeight = pinnedness * inPinImage.Height * inPinScale;

                    //NOTE: this assumes image origin is TOP-LEFT. If it were bottom-left, it would have to be corrected, as below for regions.
                    float pinScreenX = inTargetImageBounds.Left + inDisplayedVsPhysicalImageScale * Term.Position.Value.X - pinWidth / 2;
                    float pinScreenY = inTargetImageBounds.Top + inDisplayedVsPhysicalImageScale * Term.Position.Value.Y - pinHeight / 2;
                    Rectangle pinScreenRect = new Rectangle(
                        (int)pinScreenX, (int)pinScreenY,
                        (int)pinWidth, (int)pinHeight);
                    inCanvas.DrawImage(inPinImage, pinScreenRect);
                }            
                else if(inRegionFillPaint != null && Term.Region != null)
                {
                    //This section is used to fill a region.

                    System.Drawing.Point[] pgnPts = new System.Drawing.Point[Term.Region.Points.Count];
                    for (int i = 0; i < Term.Region.Points.Count; ++i)
                    {
                        System.Drawing.Point p = Term.Region.Points[i];
                        pgnPts[i] = new System.Drawing.Point(
                            (int)(inTargetImageBounds.Left + inDisplayedVsPhysicalImageScale * p.X),
                            (int)(inTargetImageBounds.Top + p.Y * inDisplayedVsPhysicalImageScale)
                            );
                    }
                    inCanvas.FillPolygon(inRegionFillPaint, pgnPts);
                }
            }
        }


        public void Draw(
            Graphics inCanvas,
            GraphicsPath inCardPath,
            float inCardHeight,
            float inViewWidth,
            float inCardWidth,
            float inThickness,
            float inStackIndicatorHeight,
            int inTopShelfCardIndex,
            Brush inCardBgPaint,
            System.Drawing.Pen inCardBorderPaint,
            Brush inCardShadowPaint,
            float inContentScale,
            Image inPinImage,
            float inDisplayedVsPhysicalImageScale,
            Rectangle inTargetImageBounds,
            float inPinScale,
            Brush inRegionFillPaint
            )
        {
            //We don't draw invisible cards. These are completely off-screen (or close enough) and so we'll save some CPU (and more importantly - battery) drawing them.
            float cardTransparency = 1 - Journey;

            //Stage: mostly flying, but at last moment turning into pin, at first turning from pin.
            float pinnedness = 0f; //0 means ENTIRELY just card. 1 means just pin.
            float pinStage = 0.75f; //When Journey crosses this threshold we start going to pin, with pinnedness increasing proportionally.
            if (Journey > pinStage)
                pinnedness = (Journey - pinStage) / (1 - pinStage);

            if (cardTransparency > 0.02f)
            {

                //Following are gamification. A card (in docked state) in full size (not at all shrunken) and at peak transparency (not at all transparent)
                //would:    be at the center of the view and at StackIndicatorHeight from the top, and have shadows (in the "peak completion state" - the users would see these shadows for a few miliseconds while finger is still down)
                //Then current (frame) position of the card is interpolated towards its peak state, at the pace of Shrink factor.

                float cardCenterViewX = inViewWidth / 2;
                //Cards stay in portrait dimensioning of ViewWidth, even in landscape orientation.                 

                //Make sure this shelf card is not currently over the Indicator shelf itself
                int useShelfIndex = ShelfIndex < inTopShelfCardIndex ? inTopShelfCardIndex : ShelfIndex; 

                float cardCenterViewY =
                    (inStackIndicatorHeight - inThickness * (useShelfIndex - inTopShelfCardIndex)) +
                    (inCardHeight / 2);

                if (Term.Position != null)
                {
                    float screenX = inTargetImageBounds.Left + Term.Position.Value.X * inDisplayedVsPhysicalImageScale;
                    float screenY = inTargetImageBounds.Top + Term.Position.Value.Y * inDisplayedVsPhysicalImageScale;

                    //Find point between our peak completion point and the point where the term is positioned on the target image.
                    cardCenterViewX = cardCenterViewX + Journey * (screenX - cardCenterViewX);
                    cardCenterViewY = cardCenterViewY + Journey * (screenY - cardCenterViewY);
                }

                var gState = inCanvas.Save();
                //Stage is fixed for a given Topic, it just interpolates by shrink factor.
                float shadowHeight = inThickness * 0.5f;

                //Ignore thickness for horizontal (no parallax for card X motion)
                float offsetX = cardCenterViewX - inViewWidth / 2;
                float offsetY = cardCenterViewY - inCardHeight / 2;
                inCanvas.TranslateTransform(offsetX, offsetY - shadowHeight, MatrixOrder.Append);
                GraphicsUtils.ScaleAround(inCanvas, cardTransparency, cardTransparency, cardCenterViewX, cardCenterViewY);

                //Draw shadow
                inCanvas.FillPath(inCardShadowPaint, inCardPath);

                //Adjust down to card bottom (for attributing shadow's height to card)
                inCanvas.TranslateTransform(
                    0,
                    shadowHeight * cardTransparency,
                    MatrixOrder.Append);

                //Draw card next to its shadow (adjust down to card bottom)
                inCanvas.FillPath(inCardBgPaint, inCardPath);
                inCanvas.DrawPath(inCardBorderPaint, inCardPath);
                inCanvas.Restore(gState);

                //Draw content next to the card
                gState = inCanvas.Save();

                inCanvas.TranslateTransform(
                    (cardCenterViewX - ContentSize.Width / 2),
                    (cardCenterViewY - ContentSize.Height / 2),
                    MatrixOrder.Append);

                GraphicsUtils.ScaleAround(inCanvas, inContentScale* cardTransparency, inContentScale* cardTransparency, cardCenterViewX, cardCenterViewY);

                Term.Content.Draw(inCanvas, ContentSize);
                inCanvas.Restore(gState);
            }

            //Continue to pin, if this card has one assigned.
            if (pinnedness > 0.02f && inRegionFillPaint == null && Term.Position != null)
            {
                float pinWidth = pinnedness * inPinImage.Width * inPinScale;
                float pinHeight = pinnedness * inPinImage.Height * inPinScale;

                //NOTE: this assumes image origin is TOP-LEFT. If it were bottom-left, it would have to be corrected, as below for regions.
                float pinScreenX = inTargetImageBounds.Left + inDisplayedVsPhysicalImageScale * Term.Position.Value.X - pinWidth / 2;
                float pinScreenY = inTargetImageBounds.Top + inDisplayedVsPhysicalImageScale * Term.Position.Value.Y - pinHeight / 2;
                Rectangle pinScreenRect = new Rectangle(
                    (int)pinScreenX, (int)pinScreenY,
                    (int)pinWidth, (int)pinHeight);
                inCanvas.DrawImage(inPinImage, pinScreenRect);
            }
            else if(inRegionFillPaint != null && Term.Region != null)
            {
                //Fill the region hit area (if exists).

                System.Drawing.Point[] pgnPts = new System.Drawing.Point[Term.Region.Points.Count];
                for (int i = 0; i < Term.Region.Points.Count; ++i)
                {
                    System.Drawing.Point p = Term.Region.Points[i];
                    pgnPts[i] = new System.Drawing.Point(
                        (int)(inTargetImageBounds.Left + p.X*inDisplayedVsPhysicalImageScale),
                        (int)(inTargetImageBounds.Top + p.Y * inDisplayedVsPhysicalImageScale)
                        );
                }
                inCanvas.FillPolygon(inRegionFillPaint, pgnPts);
            }
        }
    }
}
