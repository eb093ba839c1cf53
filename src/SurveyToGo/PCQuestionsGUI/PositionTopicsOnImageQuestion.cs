/*
 * Shows a question where respondents drag topic cards onto a target image, and records each
 * placement in a serialized answer. Render loads the config and any saved answer, and saves the
 * order of the visible topics. It loads the target and pin bitmaps, wraps each visible topic in a
 * PositionableContent mapped back to its Topic, and hands the cards to a
 * PositionTermsOnImageControl. The control calls OnTermPositioned and OnTermUnPositioned, which
 * add or remove position entries and save the answer each time. Positions are stored in the
 * configured normalized coordinates and converted back to bitmap pixels when restored.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using SurveyToGo.Logic;
using SurveyToGo.Logic.QuestionAnswer;
using SurveyToGo.ControlLib.Pocket;
using SurveyToGo.ControlLib;
using SurveyToGo.Pocket;
using SurveyToGo.ExecuteEngines;
using PositionTopicsOnImageAnswer = SurveyToGo.Logic.QuestionAnswer.PositionTopicsOnImageAnswer;
using TopicOnImagePositioning = SurveyToGo.Logic.QuestionAnswer.TopicOnImagePositioning;

namespace SurveyToGo.PCQuestionsGUI
{
    public class PositionTopicsOnImageQuestion : PocketQuestion, PositionTermsOnImageControl.TermPositionedListener
    {
        #region Fields
        private PositionTopicsOnImageConfig mConfig;
        private Bitmap mTargetBitmap = null;
        private Bitmap mPinBitmap = null;
        private PositionTermsOnImageControl mControl = null;
        private PositionTopicsOnImageAnswer mAnswer = null;
        /// <summary>
        /// Maps each card built in Render back to its topic. The listener callbacks look cards up
        /// here by instance, and its Count is the number of visible topics used in the completion
        /// checks.
        /// </summary>
        private Dictionary<PositionableContent, Topic> mTermTopics;
        #endregion

        #region Constructors
        public PositionTopicsOnImageQuestion(Question inQuestion)
            : base(inQuestion)
        {
        }
        #endregion

        #region Overridden Methods
        public override void Render()
        {
            mConfig = PositionTopicsOnImageConfig.LoadFromQuestion(mLogicQuestion);

            // The parsed answer keeps earlier placements, so GetCurrentTopicPosition can restore
            // cards that were already positioned.
            mAnswer = PositionTopicsOnImageAnswer.Parse(CurrSubjectAnswer.PositionTopicsOnImageAnswer);

            CurrSubjectAnswer.TopicScaleID = mLogicQuestion.TopicScaleID;
            CurrSubjectAnswer.TopicsOrder = mLogicQuestion.GetTopicsOrderString();

            // Topics are filtered by Index here but recorded by ID in the displayed order.
            List<int> invisibleTopics = InvisibleTopicIndices;

            List<int> visibleTopics = new List<int>();
            foreach (Topic currTopic in Topics)
            {
                if (invisibleTopics.Contains(currTopic.Index) == false)
                {
                    visibleTopics.Add(currTopic.ID);
                }
            }
            mAnswer.DisplayedTopicOrder = visibleTopics;
            // Saved right away, so the displayed order is stored even if no topic is ever placed.
            mAnswer.Save(CurrSubjectAnswer);

            //Load the target image (unblurred)                       
            string imagePath = UILogic.GetQuestionAttachmentPath(this, Survey, eQuestionCustomImages.dblTopicsOnImage_Target.ToString(), false);

            if (string.IsNullOrEmpty(imagePath) == false)
            {
                // The image is copied into a new Bitmap so the file-backed Image can be disposed
                // at once; Image.FromFile keeps its file open until disposal.
                using (Image sourceImage = Image.FromFile(imagePath))
                {
                    mTargetBitmap = new Bitmap(sourceImage);
                }
            }
            else
            {
                // With no target attachment, a 200x200 white square is used. The -1 keeps the
                // one-pixel border inside the bitmap, since DrawRectangle covers width+1 pixels.
                mTargetBitmap = new Bitmap(200, 200);
                using (Graphics canvas = Graphics.FromImage(mTargetBitmap))
                {
                    canvas.Clear(Color.White);
                    canvas.DrawRectangle(new Pen(Color.Black), 0,0,mTargetBitmap.Width -1, mTargetBitmap.Height -1);
                }
            }

            imagePath = UILogic.GetQuestionAttachmentPath(this, Survey, eQuestionCustomImages.dblTopicsOnImage_Pin.ToString(), false);

            if (string.IsNullOrEmpty(imagePath) == false)
            {
                using (Image sourceImage = Image.FromFile(imagePath))
                {
                    mPinBitmap = new Bitmap(sourceImage);
                }
            }
            else
            {
                // With no pin attachment, the pin image embedded in the executing assembly is used
                // instead.
                using (var resourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("SurveyToGo.Pocket.Graphics.point_scan_24.png"))
                using (Image sourceImage = Image.FromStream(resourceStream))
                {
                    mPinBitmap = new Bitmap(sourceImage);
                }
            }
            
            //Load the Topics (convert to Drawable answers)
            List<PositionableContent> contentPieces = new List<PositionableContent>();
            mTermTopics = new Dictionary<PositionableContent, Topic>();

            // The regions come from the config's HTML map. They are used both to restore saved
            // regions and by the control.
            PositionTopicsOnImageRegions regions = PositionTopicsOnImageRegions.Parse(mConfig.HtmlMap);

            foreach (Topic topic in Topics)
            {
                if (invisibleTopics.Contains(topic.Index) == false)
                {
                    //Render the drawable answers
                    bool htmlEnabled = UseHTMLInAnswersAndTopics(topic);
                    string topicValue = htmlEnabled? GetITextAsHtml(topic): GetIText(topic);

                    bool rightToLeft = AnswerPanel.RightToLeft == RightToLeft.Yes;

                    TextImageDrawable drawable = new TextImageDrawable(
                        topicValue, htmlEnabled, LoadImage,
                        rightToLeft,
                        TopicFont, BrushLib.BlackBrush, null);

                    PositionableContent termContent = new PositionableContent();
                    termContent.Content = drawable;

                    //Find the topic's coordinates
                    PointF? imagePosition;
                    PositionTopicsOnImageRegion region;
                    // Gives a null position and region for topics that have no saved entry, so
                    // those cards start unplaced.
                    GetCurrentTopicPosition(topic.ID, regions, out imagePosition,out region);
                    termContent.Position = imagePosition;
                    termContent.Region = region;

                    contentPieces.Add(termContent);
                    mTermTopics.Add(termContent, topic);
                }
            }
            
            mControl = Collector.Create<PositionTermsOnImageControl>(new PositionTermsOnImageControl(
                this, mTargetBitmap,
                mConfig.IgnoreTransparentRegions,
                mConfig.UnorderedMode,
                regions,
                mPinBitmap,contentPieces));

            mControl.AddOnPositionedListener(this);
            // Caps the control to the panel's width and to the maximum height reported by
            // mQControl.
            mControl.MaximumSize = new Size(AnswerPanel.Width, mQControl.GetMaxHeight());
            mControl.Dock = DockStyle.Top;
            AnswerPanel.Controls.Add(mControl);


            // Relayout runs after the control is added, because ReArrangeAnswerPanel takes the
            // panel height from mControl.
            DoRelayout(null);
        }
        /// <summary>
        /// Reports the control's height as the answer panel height, or 0 before Render has created
        /// the control.
        /// </summary>
        protected override int ReArrangeAnswerPanel(PocketQuestion.RearrangeArgs inArgs)
        {
            if (mControl != null)
            {
                return mControl.Height;
            }
            return 0;
        }
        protected override bool SpecificWasAnsweredCorrectly
        {
            get
            {
                return AllowNull || (WasAnswered == true && AllTopicsPositioned());
            }
        }

        private bool AllTopicsPositioned()
        {
            if (Engine.IsDummyRun == true)
            {
                return true;
            }
            else
            {
                // Example: with 3 visible topics and 2 saved entries, this is false unless the
                // question is in unordered mode.
                return mAnswer.Topics.Count == mTermTopics.Count || LogicQuestion.PositionTopicsOnImageUnorderedMode == true;
            }
        }

        private static Random sRand = new Random();

        /// <summary>
        /// Try to read saved positioned for given topic. If exists, return it.
        /// </summary>
        /// <returns>Return topic position out by out param. Return null if doesn't exist or not answered yet.</returns>
        /// <param name="inTopicID"></param>
        /// <param name="outPosition"></param>
        public void GetCurrentTopicPosition(int inTopicID, PositionTopicsOnImageRegions inRegions, out PointF? outPosition, out PositionTopicsOnImageRegion outRegion)
        {
            // Both outputs stay null when no saved entry matches the topic.
            outPosition = null;
            outRegion = null;

            foreach (TopicOnImagePositioning info in mAnswer.Topics)
            {
                if (info.TopicID == inTopicID)
                {
                    // The region is looked up by the entry's saved RIdx, and only when regions
                    // exist. Otherwise it is null and only the position is restored.
                    var correspondingRegion= inRegions?.Regions?.Count>0?
                        inRegions.Regions.Find((y) => y.Index == info.RIdx) : null;
                    if (correspondingRegion != null)
                    {
                        // A new region is built from the match's index, title, colour and code.
                        // Its points are added below.
                        outRegion = new PositionTopicsOnImageRegion(
                            correspondingRegion.Index,
                            correspondingRegion.Title,
                            correspondingRegion.Color,
                            correspondingRegion.Code);
                    }
                    Point currPoint = new Point(info.X, info.Y);
                    // Saved X/Y are in normalized coordinates and must be turned back into bitmap
                    // pixels before display.
                    NormalizePointToTarget(ref currPoint);

                    outPosition = new PointF(currPoint.X, currPoint.Y);

                    if (correspondingRegion == null)
                    {
                        break;
                    }
                    // Region points are copied as they stand, with no normalization applied.
                    foreach (Point p in correspondingRegion.Points)
                    {
                        var currPoint2 = new Point(p.X, p.Y);
                        //Region points can be still in the normalized dimensions (like coordinates coming from answer's info.X and info.Y). This might have come from backward compatibility.
                        outRegion.Points.Add(currPoint2);
                    }
                    // Only the first saved entry for the topic is used.
                    break;
                }
            }
        }
        /// <summary>
        /// Reverses GetNormalizedPosition: it divides by the factor (normalized size / bitmap size)
        /// and then flips Y for a bottom-left origin. Example: NormalizedWidth 1000 and bitmap
        /// width 500 give a factor of 2, so a saved X of 300 becomes 150.
        /// </summary>
        private void NormalizePointToTarget(ref Point ioPoint)
        {
            if (mConfig.NormalizedWidth != null)
            {
                double normalizedFactor = mConfig.NormalizedWidth.Value / (double)mTargetBitmap.Width;
                ioPoint.X = (int)(ioPoint.X / normalizedFactor);
            }
            if (mConfig.NormalizedHeight != null)
            {
                double normalizedFactor = mConfig.NormalizedHeight.Value / (double)mTargetBitmap.Height;
                ioPoint.Y = (int)(ioPoint.Y / normalizedFactor);
            }
            if (mConfig.TargetImageOrigin == eImageOrigin.BottomLeft)
            {
                ioPoint.Y = (mTargetBitmap.Height - ioPoint.Y);
            }
        }
        #endregion

        #region Overriden methods
        public override void FinishQuestion()
        {
            base.FinishQuestion();

            if (mAnswer != null && mQControl != null)
            {
                // Time on this page is added to the total kept from earlier visits before the
                // answer is saved again.
                mAnswer.TotalTimeOnQuestion += (long)mQControl.GetTimeOnPage().TotalMilliseconds;
                mAnswer.Save(CurrSubjectAnswer);
            }
        }
        protected override void DetachSpecific()
        {
            base.DetachSpecific();

            // Both bitmaps were created in Render and belong to this question, so they are
            // disposed here.
            if (mTargetBitmap != null)
            {
                mTargetBitmap.Dispose();
            }
            if (mPinBitmap != null)
            {
                mPinBitmap.Dispose();
            }
            mControl = null;
        }
        #endregion

#region TermPositionedListener Members


        void PositionTermsOnImageControl.TermPositionedListener.OnTermPositioned(PositionableContent inTerm)
        {
            // Time to answer counts the time from earlier visits plus the time spent on the
            // current page so far.
            long totalTime = mAnswer.TotalTimeOnQuestion + (long)mQControl.GetTimeOnPage().TotalMilliseconds;

            // inTerm must be one of the card instances created in Render; any other key throws
            // KeyNotFoundException.
            Topic topic = mTermTopics[inTerm];

            TopicOnImagePositioning posInfo = new TopicOnImagePositioning();
            posInfo.TopicID = topic.ID;
            posInfo.TimeToAnswer = totalTime;
            // Samples the target bitmap at the placed position in bitmap pixels, which requires
            // Position to have a value.
            Color termColor = GetPixelColor((int)inTerm.Position.Value.X, (int)inTerm.Position.Value.Y);
            posInfo.PositionColor = ColorToInt(termColor);

            //Store position normalized to the configured dimensions no matter what displayed image size is
            double[] normalizedPosition = GetNormalizedPosition(inTerm.Position.Value);
            // Normalized coordinates are cut to whole numbers when stored.
            posInfo.X = (int)(normalizedPosition[0]);
            posInfo.Y = (int)(normalizedPosition[1]);

            // The region index and title are stored only when the card was dropped inside a
            // region.
            if (inTerm.Region != null)
            {
                posInfo.RIdx = inTerm.Region.Index;
                posInfo.RTit = inTerm.Region.Title;
            }
            
            mAnswer.Topics.Add(posInfo);
            mAnswer.Save(CurrSubjectAnswer);
            OnAnswerUpdated();
            
            bool jumpAhead = false;

            if (mLogicQuestion.QuestionType == eQuestionType.eqtPositionTopicsOnImage)
            {
                // A single-position question moves on once the number of entries equals the number
                // of visible cards.
                jumpAhead = mAnswer.Topics.Count == mTermTopics.Count;
            }
            else if (mLogicQuestion.QuestionType == eQuestionType.eqtMultiPositionTopicsOnImage)
            {
                // A multi-position question moves on only when every visible topic has at least
                // one entry.
                jumpAhead = true;
                foreach (Topic t in mTermTopics.Values)
                {
                    if (mAnswer.Topics.Exists(x => x.TopicID == t.ID) == false)
                    {
                        jumpAhead = false;
                        break;
                    }
                }
            }
            if (jumpAhead == true)
            {
                //The timer to fire once after 500ms, so the user will get the chance to see it
                Timer timer = new Timer();
                timer.Interval = 500;
                timer.Tick += delegate
                {                    
                    timer.Dispose();
                    OnAnswered(IdxChangeEventArgs.CreateEmptyArgs());
                };
                timer.Start();
            }
        }

        void PositionTermsOnImageControl.TermPositionedListener.OnTermUnPositioned(PositionableContent inTerm)
        {
            Topic topic = mTermTopics[inTerm];
            TopicOnImagePositioning posInfo = null;
            // Every entry is scanned, so if a topic has several entries the last one found is the
            // one removed.
            foreach (TopicOnImagePositioning pos in mAnswer.Topics)
            {
                if (pos.TopicID == topic.ID)
                {
                    posInfo = pos;
                }
            }
            if (posInfo != null)
            {
                mAnswer.Topics.Remove(posInfo);
                mAnswer.Save(CurrSubjectAnswer);
                OnAnswerUpdated();
            }
        }

#endregion

        private int ColorToInt(Color color)
        {
            // Packs the colour as ARGB. Example: A=255, R=16, G=32, B=48 gives 0xFF102030, which
            // is negative as an int because any alpha of 128 or more sets the sign bit.
            return color.A << 24 | color.R << 16 | color.G << 8 | color.B;
        }

        private Color GetPixelColor(int x, int y)
        {
            return mTargetBitmap.GetPixel(x, y);
        }

        /// <summary>
        /// Flips Y first for a bottom-left origin, then scales by normalized size / bitmap size.
        /// Example: a 500x400 bitmap, 1000x800 normalized size and bottom-left origin turn point
        /// (100,50) into y=350, giving (200,700).
        /// </summary>
        private double[] GetNormalizedPosition(PointF inImagePosition)
        {
            double x = inImagePosition.X;
            double y = inImagePosition.Y;
            if (mConfig.TargetImageOrigin == eImageOrigin.BottomLeft)
            {
                y = mTargetBitmap.Height - y;
            }
            if (mConfig.NormalizedWidth != null)
            {
                double normalizedFactor = mConfig.NormalizedWidth.Value/(double)mTargetBitmap.Width;
                x *= normalizedFactor;
            }
            if (mConfig.NormalizedHeight != null)
            {
                double normalizedFactor = mConfig.NormalizedHeight.Value/(double)mTargetBitmap.Height;
                y *= normalizedFactor;
            }
            return new double[]{x,y};
        }        
    }
}
