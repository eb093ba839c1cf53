/*
 * Builds a single control that holds a text label (HTML or plain) and a picture box, with an
 * optional glyph area at the side that derived classes paint. The children are laid out by
 * text/image relation, alignment and right-to-left direction. Property setters that change
 * geometry set Recalc, and each layout pass runs AlignItems, which does real work only while
 * Recalc is set and MaximumSize has a positive width. When an enabled ForceParams is supplied, its
 * alignments and sizes override the control's own values. A second class describes a local file
 * attachment by path, name and playback flags, and picks its viewer type from an override or from
 * the file extension.
 */
namespace SurveyToGo.Pocket {
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using Logic;
    using ExecuteEngines;
    using HtmlRenderer;
    using HtmlRenderer.Entities;
    using Microsoft.VisualBasic;
    using static SurveyToGo.Logic.DimensionsLogic;

    /// <summary>
    /// A panel that exposes the ILabel contract. Its mouse events and left clicks come from its two
    /// child controls, and its width is always taken from MaximumSize.
    /// </summary>
    public class AdvancedLabel : Panel, ILabel {

        /// <summary>
        /// When this is non-null and Enabled, it overrides text, image and glyph sizes, the
        /// alignments and the text/image relation during layout and in the property getters.
        /// </summary>
        private ForceParams mForceParams;
        /// <summary>
        /// The space reserved for the glyph. It is empty in highlight-border mode, otherwise comes
        /// from GetGlyphSize plus 3 pixels of width, and can be replaced by forced values in
        /// AlignItems.
        /// </summary>
        private Size mGlyphSize;
        /// <summary>
        /// Set by every setter that can change geometry and cleared at the end of a completed
        /// AlignItems, so repeated layout passes skip recomputation.
        /// </summary>
        private bool mRecalc;
        /// <summary>
        /// Header answers keep their glyph size even when forced parameters supply one.
        /// </summary>
        private bool mIsHeader;

        protected CustomPictureBox mImage;
        protected ContentAlignment mImageAlign;
        /// <summary>
        /// An HtmlLabelImageLoader when HTML is used, otherwise an IControlLabel; the constructor
        /// chooses once and the choice never changes.
        /// </summary>
        protected ILabel mLabel;
        protected eTextImageRelation mTextImageRelation;

        private bool mChecked;
        /// <summary>
        /// The path handed to the engine when the context menu item for full-screen image display
        /// is chosen.
        /// </summary>
        protected string mImagePath;

        /// <summary>
        /// The base returns an empty size, so no glyph space is reserved and OnPaint never calls
        /// PaintGlyph. The constructor calls this before a derived constructor body runs, so
        /// overrides must not rely on state that their own constructor sets.
        /// </summary>
        protected virtual Size GetGlyphSize() {
            return Size.Empty; //not implemented for the general case
        }

        /// <summary>
        /// Called from OnPaint only when mGlyphSize is non-empty, with the top-left corner of
        /// mGlyphBounds as computed by the last AlignItems.
        /// </summary>
        protected virtual void PaintGlyph(Graphics inGraphics, Point inLocation) {
            // not implemented for the general case
        }

        public bool DescentFix {
            get {
                return this.mLabel.DescentFix;
            }
            set {
                this.mLabel.DescentFix = value;
            }
        }
        /// <summary>
        /// Has effect only when the inner label is a Windows Forms Label; for other label types the
        /// value is dropped.
        /// </summary>
        public bool UseMnemonic {
            set {
                Label lLabel = this.mLabel as Label;
                if (lLabel != null) {
                    lLabel.UseMnemonic = value;
                }
            }
        }

        /// <summary>
        /// Subscribers attach directly to the inner label, so image load events come from whichever
        /// label type was created.
        /// </summary>
        public event EventHandler<HtmlImageLoadEventArgs> ImageLoad {
            add { this.mLabel.ImageLoad += value; }
            remove { this.mLabel.ImageLoad -= value; }
        }

        /// <summary>
        /// inQuestion must not be null, because its Survey is read first. Recalc starts true so the
        /// first layout pass with a width computes positions, and layout stays suspended while the
        /// children are built.
        /// </summary>
        public AdvancedLabel(Logic.Question inQuestion, bool inUseHtml, UIHelper.HtmlImageLoad inImageLoad, IAnswer inAnswer, ForceParams inForceParams) {
            Recalc = true;
            this.SuspendLayout();
            Logic.Survey lSurvey = inQuestion.Survey;

            this.mForceParams = inForceParams;

            // The picture box sizes itself to its image, which gives AlignItems a natural image
            // size when no forced size applies; its mouse events are forwarded to the panel.
            mImage = new CustomPictureBox();
            mImage.SizeMode = PictureBoxSizeMode.AutoSize;
            mImage.Click += this.child_Click;
            mImage.MouseDown += this.Control_MouseDown;
            mImage.MouseEnter += this.Control_MouseEnter;
            mImage.MouseHover += this.Control_MouseHover;
            mImage.MouseLeave += this.Control_MouseLeave;
            mImage.MouseUp += this.Control_MouseUp;

            //Document header stuff
            this.mIsHeader = (inAnswer != null && inAnswer.IsHeader);

            //Context menu
            ContextMenu lContext = new ContextMenu();
            // Only the picture box gets this menu; choosing the item goes through menuClick, which
            // needs mImagePath to be set.
            MenuItem lDisplayNameItem = new MenuItem(UILogic.GetSurveyTextWithDefault(lSurvey, Logic.eUIPartsSubType.ViewAnswerOrTopicImageFullScreen), this.menuClick);
            lContext.MenuItems.Add(lDisplayNameItem);

            mImage.ContextMenu = lContext;

            //Setup label
            if (inUseHtml) {

                // The HTML label gets 3 pixels of padding on every side and has text selection
                // turned off; the plain label below gets only 3 pixels above and below.
                mLabel = new UIHelper.HtmlLabelImageLoader(inImageLoad, inAnswer);
                mLabel.Padding = new System.Windows.Forms.Padding(3);

                (mLabel as UIHelper.HtmlLabelImageLoader).IsSelectionEnabled = false;
            } else {
                mLabel = new IControlLabel();
                mLabel.Padding = new System.Windows.Forms.Padding(0, 3, 0, 3);
            }

            //Configure general label parameters --------------------------
            mLabel.AutoSize = true;

            // The label's click and mouse events are forwarded so the panel raises them as if it
            // had been clicked itself.
            mLabel.Click += this.child_Click;
            mLabel.Control.MouseDown += this.Control_MouseDown;
            mLabel.Control.MouseEnter += this.Control_MouseEnter;
            mLabel.Control.MouseHover += this.Control_MouseHover;
            mLabel.Control.MouseLeave += this.Control_MouseLeave;
            mLabel.Control.MouseUp += this.Control_MouseUp;

            //Configure panel parameters ----------------------------------
            this.AutoSize = false;
            this.Controls.Add(mLabel.Control);
            this.Controls.Add(mImage);
             
            // In highlight-border mode the image and the HTML label share the border width and
            // colour, falling back to green when the colour cannot be read. No glyph space is
            // reserved, since the border shows the selection instead.
            if (inUseHtml && inQuestion != null && inQuestion.EffectiveRenderAsHighlightBorder) {
                mImage.BorderWidth = (mLabel as UIHelper.HtmlLabelImageLoader).BorderWidth = inQuestion.HighlightBorderWidth;
                mImage.BorderColor = (mLabel as UIHelper.HtmlLabelImageLoader).BorderColor = UIHelper.TryGetColor(inQuestion.HighlightBorderColor, Color.Green);
                mGlyphSize = Size.Empty;// since border
            } else {
                // Otherwise a question property can force where the glyph sits vertically. "top",
                // "center" and "bottom" are matched case-insensitively, and any other value keeps
                // the MiddleLeft default set by the field initializer.
                mGlyphSize = GetGlyphSize();
                if (inQuestion != null) {
                    object o;

                    if (inQuestion.Properties.TryGetValue(Logic.DimensionsLogic.eDimProps_QuestionRuntime.ForcedCheckboxAlignment.ToString(), out o) && (o is string)) {
                        switch (((string)o).ToLower()) {
                            case "top": this.mCheckAlign = ContentAlignment.TopCenter; break;
                            case "center": this.mCheckAlign = ContentAlignment.MiddleCenter; break;
                            case "bottom": this.mCheckAlign = ContentAlignment.BottomCenter; break;
                        }
                    }
                }
            }
            // Adds a 3-pixel gap after a real glyph; for example, a 13x13 glyph reserves 16x13.
            if (mGlyphSize != Size.Empty) { mGlyphSize.Width += 3; }

            // Passing false avoids a layout here; layout happens once MaximumSize gives the
            // control a width.
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Acts only when a path is set and forced parameters with an engine are present, and the
        /// engine must be a PocketSurvey for the cast to succeed.
        /// </summary>
        private void menuClick(object sender, EventArgs e) {
            if (!string.IsNullOrEmpty(this.mImagePath) && this.mForceParams != null && this.mForceParams.mQuestion.Engine != null) {
               ((PocketSurvey)mForceParams.mQuestion.Engine).OnDisplayImageClick(this.mImagePath);
            }
        }

        /// <summary>
        /// These handlers re-raise the children's mouse events as the panel's own.
        /// </summary>
        private void Control_MouseUp(object sender, MouseEventArgs e) {
            this.OnMouseUp(e);
        }

        private void Control_MouseLeave(object sender, EventArgs e) {
            this.OnMouseLeave(e);
        }

        private void Control_MouseHover(object sender, EventArgs e) {
            this.OnMouseHover(e);
        }

        private void Control_MouseEnter(object sender, EventArgs e) {
            this.OnMouseEnter(e);
        }

        private void Control_MouseDown(object sender, MouseEventArgs e) {
            this.OnMouseDown(e);
        }

        /// <summary>
        /// Assumes the children raise Click with MouseEventArgs. Only left-button clicks become the
        /// panel's Click, so a right click on the image opens its context menu without also
        /// counting as a click.
        /// </summary>
        private void child_Click(object sender, EventArgs e) {
            if (((MouseEventArgs)e).Button == MouseButtons.Left) {
                this.OnClick(e);
            }
        }

        public bool Recalc {
            get {
                return this.mRecalc;
            }
            set {
                this.mRecalc = value;
            }
        }
        /// <summary>
        /// Returns the panel itself, so ILabel callers position and size the whole composite rather
        /// than the inner label.
        /// </summary>
        public Control Control {
            get { return this; }
        }
        public PictureBox PictureBox {
            get { return this.mImage; }
        }

        public ILabel Label {
            get { return this.mLabel; }
        }

        #region Properties
        /// <summary>
        /// Text colour goes to the inner label only, while BackColor below also reaches the picture
        /// box.
        /// </summary>
        public override Color ForeColor {
            get { return base.ForeColor; }
            set {
                base.ForeColor = value;
                this.mLabel.Control.ForeColor = value;
            }
        }

        public override Color BackColor {
            get { return base.BackColor; }
            set {
                base.BackColor = value;
                this.mLabel.Control.BackColor = value;
                this.mImage.BackColor = value;
            }
        }

        /// <summary>
        /// Only a real change marks a recalculation, because a new font changes the label's natural
        /// size.
        /// </summary>
        public override Font Font {
            get { return base.Font; }
            set {
                if (Font != value) {
                    Recalc = true;
                    this.mLabel.Control.Font = value;
                    base.Font = value;
                }
            }
        }

        public virtual bool Enabled {
            get { return base.Enabled; }
            set { base.Enabled = value; }
        }

        /// <summary>
        /// Stores the state. Only with the HTML label does it also toggle border drawing on the
        /// label and the image; a plain label shows checking only through a derived class's glyph.
        /// </summary>
        public virtual bool Checked {
            get { return this.mChecked; }
            set {
                this.mChecked = value;
                if (this.mLabel is UIHelper.HtmlLabelImageLoader) {
                    (this.mLabel as UIHelper.HtmlLabelImageLoader).DrawBorder = value;
                    this.mImage.DrawBorder = value;
                }
            }
        }

        private bool mAutoCheck = true;
        public bool AutoCheck {
            get { return this.mAutoCheck; }
            set { this.mAutoCheck = value; }
        } 
        
        /// <summary>
        /// Reparenting runs inside a suspend/resume(false) pair so attaching to a parent does not
        /// trigger a layout from here.
        /// </summary>
        public new Control Parent {
            get { return base.Parent; }
            set {
                this.SuspendLayout();
                base.Parent = value;
                this.ResumeLayout(false);
            }
        }

        /// <summary>
        /// Only the vertical part (top, middle or bottom) is used when AlignItems places the glyph;
        /// the horizontal part is ignored.
        /// </summary>
        private ContentAlignment mCheckAlign = ContentAlignment.MiddleLeft;
        public ContentAlignment CheckAlign {
            get { return this.mCheckAlign; }
            set {
                if (mCheckAlign != value) {
                    Recalc = true;
                    this.mCheckAlign = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Only a different image marks a recalculation, since image size feeds the layout.
        /// </summary>
        public Image Image {
            get { return this.mImage.Image; }
            set {
                if (this.mImage.Image != value) {
                    Recalc = true;
                    this.mImage.Image = value;
                    Invalidate();
                }
            }
        }

        public string ImagePath {
            get { return this.mImagePath; }
            set {
                this.mImagePath = value;
            }
        }

        /// <summary>
        /// An enabled forced value wins in the getter. The setter stores the forced value instead
        /// of the given one, so the field agrees with the getter.
        /// </summary>
        public ContentAlignment ImageAlign {
            get {
                return this.mForceParams != null && this.mForceParams.Enabled ? this.mForceParams.ImageAlign : this.mImageAlign;
            }

            set {
                Recalc = true;
                if (this.mForceParams != null && this.mForceParams.Enabled) {
                    this.mImageAlign = this.mForceParams.ImageAlign;
                } else {
                    this.mImageAlign = value;
                }

                this.Invalidate();
            }
        }

        /// <summary>
        /// The glyph's rectangle, written by AlignItems and read by OnPaint.
        /// </summary>
        private Rectangle mGlyphBounds = Rectangle.Empty;

        public bool SupportsHtml {
            get {
                return mLabel.SupportsHtml;
            }
        }

        /// <summary>
        /// The setter compares with the label's current text so that setting the same text does not
        /// force a layout.
        /// </summary>
        public override string Text {
            get { return mLabel.Text; }
            set {
                if (mLabel.Text != value) {
                    Recalc = true;
                    mLabel.Text = value;
                    this.Invalidate();
                }
            }
        }

        public Size GlyphSize {
            get { return mGlyphSize; }
        }

        //------------
        // Forced Text alignment    
        public ContentAlignment TextAlign {
            // An enabled forced alignment wins. The setter writes the forced alignment into the
            // label instead of the given value.
            get {
                return mForceParams != null && mForceParams.Enabled ? mForceParams.TextAlign : mLabel.TextAlign;
            }
            set {
                Recalc = true;
                if (this.mForceParams != null && this.mForceParams.Enabled) {
                    this.mLabel.TextAlign = this.mForceParams.TextAlign;
                } else {
                    this.mLabel.TextAlign = value;
                }
                Invalidate();
            }
        }

        //------------
        //Forced Text and Image relations
        public eTextImageRelation TextImageRelation {
            // The getter prefers the forced relation, but the setter always stores the given
            // value, which is used only while forcing is off.
            get {
                return mForceParams != null && mForceParams.Enabled ? mForceParams.TextImageRelation : mTextImageRelation;
            }
            set {
                Recalc = true;
                mTextImageRelation = value;

                Invalidate();
            }
        }
        #endregion

        protected override void OnSizeChanged(EventArgs e) {
            base.OnSizeChanged(e);
        }

        /// <summary>
        /// Every layout pass tries AlignItems, which does nothing unless Recalc is set.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent) {
            base.OnLayout(levent);
            AlignItems();
        }

        /// <summary>
        /// Also proceeds when Height is still 0, even if the value is unchanged, so a control that
        /// has not been sized yet still passes limits to its children. The children get the width
        /// minus horizontal padding and glyph width, and a height of 0 (no limit) or the height
        /// minus vertical padding. For example, 300x0 with 3-pixel padding and a 16-pixel glyph
        /// gives 278x0. ResumeLayout(true) then triggers OnLayout and AlignItems.
        /// </summary>
        public override Size MaximumSize {
            get {
                return base.MaximumSize;
            }
            set {
                if (MaximumSize != value ||
                    this.Height == 0
                    ) {
                    Recalc = true;

                    this.SuspendLayout();

                    base.MaximumSize = value;

                    Size lOthers 
                        = new System.Drawing.Size(value.Width - Padding.Horizontal - mGlyphSize.Width, 
                              value.Height == 0 ? 0 : value.Height - Padding.Vertical);

                    mLabel.MaximumSize = lOthers;
                    mImage.MaximumSize = lOthers;

                    ResumeLayout(true);
                }
            }
        }

        /// <summary>
        /// In right-to-left text, left and right alignments swap (for example, MiddleLeft becomes
        /// MiddleRight); centred values are unchanged.
        /// </summary>
        ContentAlignment ProperImageAlign {
            get {
                if (this.mLabel.RightToLeft == RightToLeft.Yes) {
                    switch (ImageAlign) {
                        case ContentAlignment.BottomRight: return ContentAlignment.BottomLeft;
                        case ContentAlignment.MiddleRight: return ContentAlignment.MiddleLeft;
                        case ContentAlignment.TopRight: return ContentAlignment.TopLeft;

                        case ContentAlignment.BottomLeft: return ContentAlignment.BottomRight;
                        case ContentAlignment.MiddleLeft: return ContentAlignment.MiddleRight;
                        case ContentAlignment.TopLeft: return ContentAlignment.TopRight;
                        default: return ImageAlign;
                    }
                } else {
                    return ImageAlign;
                }
            }
        }

        /// <summary>
        /// AutoSize always reads false and the setter always stores false, because AlignItems sets
        /// the size itself from MaximumSize.
        /// </summary>
        public override bool AutoSize {
            get { return false; }
            set { base.AutoSize = false; }
        }

        public void AlignItems() {
            this.AlignItems(this.Recalc);
        }

        /// <summary>
        /// Runs only with a positive maximum width and the given flag set. It measures the
        /// children, places the glyph, splits the remaining width by TextImageRelation, sizes the
        /// panel to its content, and then places the glyph vertically.
        /// </summary>
        public void AlignItems(bool inRecalc) {
             if (this.MaximumSize.Width > 0 & inRecalc) {
                 // Visibility is saved only while the parent is absent or visible, because Visible
                 // reads false under a hidden parent and restoring that would leave the panel
                 // hidden; null means Visible is left alone.
                 bool? lShow = (Parent == null || Parent.Visible) ? (bool?)this.Visible : null;

                 this.SuspendLayout();

                 if (lShow.HasValue) {
                     this.Visible = false;
                 }

                 // The width is fixed to the maximum width, and the height is never below the
                 // glyph height.
                 this.MinimumSize = new Size(this.MaximumSize.Width, 
                          Math.Max(this.MinimumSize.Height, mGlyphSize.Height));
                 
                 Rectangle lText = Rectangle.Empty;
                 Rectangle lImage = Rectangle.Empty;

                 // AutoSize is turned on so the label reports its natural size, which is read just
                 // below; it is turned off again before the label's bounds are assigned.
                 mLabel.AutoSize = true;

                 // The image size comes from the image itself when one is set, otherwise from the
                 // picture box's current size.
                 int lImageW = mImage.Image != null ? mImage.Image.Width : mImage.Width;
                 int lImageH = mImage.Image != null ? mImage.Image.Height : mImage.Height;
                 int lTextH = mLabel.Height, lTextW = mLabel.Width;

                 Rectangle lOthers = Rectangle.Empty;

                 // Forced text size applies only when both dimensions are positive, while forced
                 // image size always applies. Routing the alignments through their setters pushes
                 // the forced text alignment into the label.
                 if (this.mForceParams != null && this.mForceParams.Enabled) {
                     if (this.mForceParams.TextWidth > 0 && this.mForceParams.TextHeight > 0) {
                         lTextW = this.mForceParams.TextWidth;
                         lTextH = this.mForceParams.TextHeight;
                     }
                     lImageW = this.mForceParams.ImageWidth;
                     lImageH = this.mForceParams.ImageHeight;

                     this.TextAlign = this.mForceParams.TextAlign;
                     this.TextImageRelation = this.mForceParams.TextImageRelation;
                     this.ImageAlign = this.mForceParams.ImageAlign;
                    
                     if (!this.mIsHeader) {
                         this.mGlyphSize = new Size(this.mForceParams.GlyphWidth, this.mForceParams.GlyphHeight);
                     }
                 }
                 
                 // The glyph starts at the top padding; the offsets below move it horizontally,
                 // and the end of the method moves it vertically.
                 this.mGlyphBounds = new Rectangle(0, this.Padding.Top, this.mGlyphSize.Width, this.mGlyphSize.Height);    

                 // In right-to-left text the glyph sits at the right edge, and content runs from
                 // the left padding to 3 pixels before it. For example, width 300, padding 3 and
                 // glyph width 16 put the glyph at x=281, with content at x=3 and width 275. Only
                 // the Left, Top and Width of lOthers are used.
                 if (mLabel.RightToLeft == RightToLeft.Yes) {
                     this.mGlyphBounds.Offset(this.MaximumSize.Width - mGlyphSize.Width - this.Padding.Right, 0);

                     lOthers = new Rectangle(this.Padding.Left, this.Padding.Top, this.mGlyphBounds.Left - this.Padding.Left - 3, 0);
                 } else {
                     // Left to right, a real glyph starts 3 pixels inside the left padding, and
                     // content runs from its right edge to the right padding. For example, with
                     // padding 3 and glyph width 16 the glyph spans 6 to 22, and content width is
                     // 300-3-22=275.
                     if (this.mGlyphSize != Size.Empty) {
                         mGlyphBounds.Offset(this.Padding.Left + 3, 0);
                     } else {
                         mGlyphBounds.Offset(this.Padding.Left, 0);
                     }
                     lOthers = new Rectangle(this.mGlyphBounds.Right, this.Padding.Top, this.MaximumSize.Width - this.Padding.Right - this.mGlyphBounds.Right, 0);
                 }

                 int lHeight = Math.Max(lImageH, lTextH);
                 // Text and image start after the glyph in left-to-right text; in right-to-left
                 // text the glyph is on the right, so they start at 0.
                 int lTextGlyphOffset = (mLabel.RightToLeft == RightToLeft.Yes) ? 0 : this.mGlyphBounds.Right;

                 // Whenever the space is narrower than the natural text width, the label is capped
                 // at that width with no height limit, so it wraps while still auto-sizing, and
                 // its new height is read back.
                 switch (TextImageRelation) {
                     // Text and image share one rectangle and overlap; the picture box's
                     // ImageAlign decides where the image shows inside it.
                     case eTextImageRelation.ImageBeforeText: {
                             lText = new Rectangle(lTextGlyphOffset, lOthers.Top, lOthers.Width, lHeight);

                             lImage = lText;

                             if (lText.Width < lTextW) {
                                 mLabel.MaximumSize = new Size(lText.Width, 0);
                                 lText.Height = Math.Max(mLabel.Height, lTextH);
                             }
                         }
                         break;
                     // The image is stacked directly below the text, whose height may have grown
                     // through wrapping.
                     case eTextImageRelation.TextAboveImage: {
                             lText = new Rectangle(lTextGlyphOffset, lOthers.Top, lOthers.Width, lTextH);

                             if (lText.Width < lTextW) {
                                 mLabel.MaximumSize = new Size(lText.Width, 0);
                                 lText.Height = Math.Max(mLabel.Height, lTextH);
                             }
                             lImage = new Rectangle(lTextGlyphOffset, lText.Bottom
                                 , lOthers.Width, lImageH);
                         }
                         break;
                     // The text is stacked directly below the image, starting at the image's
                     // bottom.
                     case eTextImageRelation.ImageAboveText: {
                             lImage = new Rectangle(lTextGlyphOffset, lOthers.Top, lOthers.Width, lImageH);

                             lText = new Rectangle(lTextGlyphOffset, lImage.Bottom, lOthers.Width, lTextH);
                             if (lText.Width < lTextW) {
                                 mLabel.MaximumSize = new Size(lText.Width, 0);
                                 lText.Height = Math.Max(mLabel.Height, lTextH);
                             }
                         }
                         break;
                     // Image and text side by side. If both fit at natural width they are placed
                     // unchanged; if not, the text wraps into the width left after the image; if
                     // not even the image fits, the text gets an empty rectangle. For example,
                     // content 275, text 200 and image 50 fit, so left to right the image takes 50
                     // and the text 225.
                     case eTextImageRelation.ImageBeforeTextNR: {
                             if ((lTextW + lImageW) < lOthers.Width) {
                                 if (mLabel.RightToLeft == RightToLeft.Yes) {
                                     lText = new Rectangle(lOthers.Left, lOthers.Top, lOthers.Width - lImageW, lHeight);
                                     lImage = new Rectangle(lText.Right, lOthers.Top, lImageW, lHeight);
                                 } else {
                                     lImage = new Rectangle(this.mGlyphBounds.Right, lOthers.Top, lImageW, lHeight);
                                     lText = new Rectangle(lImage.Right, lOthers.Top, lOthers.Width - lImageW, lHeight);
                                 }
                             } else if (lOthers.Width - lImageW > 0) {
                                 this.mLabel.MaximumSize = new Size(lOthers.Width - lImageW, 0 );
                                 lHeight = Math.Max(lHeight, this.mLabel.Height);
                                 if (mLabel.RightToLeft == RightToLeft.Yes) {
                                     lText = new Rectangle(lOthers.Left, lOthers.Top, lOthers.Width - lImageW, lHeight);
                                     lImage = new Rectangle(lText.Right, lOthers.Top, lImageW, lHeight);
                                 } else {
                                     lImage = new Rectangle(this.mGlyphBounds.Right, lOthers.Top, lImageW, lHeight);
                                     lText = new Rectangle(lImage.Right, lOthers.Top, lOthers.Width - lImageW, lHeight);
                                 }
                             } else {
                                 lText = Rectangle.Empty;
                                 lImage = new Rectangle(lTextGlyphOffset, lOthers.Top, lImageW, lImageH);
                             }
                         }
                         break;
                     // The same three cases as above with the order reversed: text first, then the
                     // image taking the remaining width.
                     case eTextImageRelation.TextBeforeImageNR: {
                             if ((lTextW + lImageW) < lOthers.Width) {
                                 if (mLabel.RightToLeft == RightToLeft.Yes) {
                                     lImage = new Rectangle(0, lOthers.Top, lOthers.Width - lTextW, lHeight);
                                     lText = new Rectangle(lImage.Right, lOthers.Top, lTextW, lHeight);
                                 } else {
                                     lText = new Rectangle(this.mGlyphBounds.Right, lOthers.Top, lTextW, lHeight);
                                     lImage = new Rectangle(lText.Right, lOthers.Top, lOthers.Width - lTextW, lHeight);
                                 }
                             } else if (lOthers.Width - lImageW > 0) {
                                 this.mLabel.MaximumSize = new Size(lOthers.Width - lImageW, 0);
                                 lHeight = Math.Max(lHeight, this.mLabel.Height);
                                 if (mLabel.RightToLeft == RightToLeft.Yes) {
                                     lImage = new Rectangle(lOthers.Width - lImageW, lOthers.Top, lImageW, lHeight);
                                     lText = new Rectangle(lTextGlyphOffset, lOthers.Top, lImage.Left, lHeight);
                                 } else {
                                     lImage = new Rectangle(lOthers.Right - lImageW, lOthers.Top, lImageW, lHeight);
                                     lText = new Rectangle(lTextGlyphOffset, lOthers.Top, lImage.Left - lTextGlyphOffset, lHeight);
                                 }
                             } else {
                                 lText = Rectangle.Empty;
                                 lImage = new Rectangle(lTextGlyphOffset, lOthers.Top, lImageW, lImageH);
                             }
                         }
                         break;
                     // The text gets an empty rectangle and the image takes the full content
                     // width.
                     case eTextImageRelation.Overlay: {
                             lText = new Rectangle(0, 0, 0, 0);
                             lImage = new Rectangle(lTextGlyphOffset, lOthers.Top, lOthers.Width, lHeight);
                             break;
                         }
                     case eTextImageRelation.ImageAboveTextNR:
                         break;
                     case eTextImageRelation.ImageBeneathText:
                         break;
                     case eTextImageRelation.ImageBeneathTextNR:
                         break;
                     case eTextImageRelation.Underlay:
                         break;
                 }

                 // AutoSize is turned off before assigning Bounds so the label keeps the computed
                 // rectangle instead of resizing itself.
                 mLabel.AutoSize = false;
                 mLabel.Bounds = lText;

                 mImage.ImageAlign = ProperImageAlign;
                 mImage.Bounds = lImage;

                 /*Compute the height*/
                 int lMaxHeight = Math.Max(lImage.Bottom, lText.Bottom);
                 // The panel's height is the lowest bottom edge of text or image plus the bottom
                 // padding, and its width is always the maximum width.
                 int lTotalH = lMaxHeight + this.Padding.Bottom;

                 this.Size = new Size(this.MaximumSize.Width, lTotalH);

                 this.Bounds = new Rectangle(this.Left, this.Top, MaximumSize.Width, lTotalH);

                 /*Glyph*/
                 int lYTop = 0;
                 // First a reference bottom edge is chosen for the glyph. TextAboveImage uses the
                 // label's bottom. ImageAboveText uses the image's bottom if the image is at least
                 // as tall as the glyph, the label's bottom if the image has zero height, and
                 // otherwise leaves 0. All other relations use the full panel height.
                 int lYOffset = mLabel.Padding.Top;
                 switch (this.TextImageRelation) {
                     case eTextImageRelation.TextAboveImage:
                         lYTop = this.mLabel.Bottom - mGlyphSize.Height;
                         lYOffset = lYOffset + this.mLabel.Padding.Top;
                        break;

                     case eTextImageRelation.ImageAboveText:
                         if (this.mImage.Height < this.mGlyphSize.Height) {
                             if (this.mImage.Height == 0) {
                                 lYTop = this.mLabel.Bottom - this.mGlyphSize.Height;
                                 lYOffset += this.mLabel.Top;
                             }
                         } else {
                            lYTop = this.mImage.Bottom - this.mGlyphSize.Height;
                            lYOffset += this.mImage.Top;
                         }
                        break;
                     default:
                         lYOffset = lYOffset + this.mLabel.Top;
                         lYTop = lTotalH - this.mGlyphSize.Height;
                         break;
                 }
                 // Then the alignment row sets the offset. Top uses the font's line spacing minus
                 // ascent, scaled by size over em height, plus lYOffset; for example, 1200-1000 at
                 // size 10 and em 1000 gives 2 plus the offset. Middle halves the reference value,
                 // so height 40 with a 13-pixel glyph gives 27/2=13. Bottom subtracts the font
                 // descent and the label's bottom padding.
                 switch (this.mCheckAlign) {
                     case ContentAlignment.TopLeft:
                     case ContentAlignment.TopCenter:
                     case ContentAlignment.TopRight:
                         lYTop = (int)(((this.mLabel.Font.FontFamily.GetLineSpacing(this.mLabel.Font.Style) - this.mLabel.Font.FontFamily.GetCellAscent(this.mLabel.Font.Style)) * this.mLabel.Font.Size / this.mLabel.Font.FontFamily.GetEmHeight(this.mLabel.Font.Style)) + lYOffset);
                        break;
                     case ContentAlignment.MiddleLeft:
                     case ContentAlignment.MiddleCenter:
                     case ContentAlignment.MiddleRight:
                     default:
                         lYTop = lYTop / 2;
                        break;
                     case ContentAlignment.BottomLeft:
                     case ContentAlignment.BottomCenter:
                     case ContentAlignment.BottomRight:
                         lYTop = lYTop - (int)((this.mLabel.Font.FontFamily.GetCellDescent(this.mLabel.Font.Style) * this.mLabel.Font.Size / this.mLabel.Font.FontFamily.GetEmHeight(this.mLabel.Font.Style)) + this.mLabel.Padding.Bottom);
                        break;
                 }

                // Only a positive offset moves the glyph; otherwise it stays at the top padding.
                if (lYTop > 0) {
                     mGlyphBounds.Offset(0, lYTop);
                }
                if (lShow.HasValue) {
                    this.Visible = lShow.Value;
                }
                 // Clearing the flag makes later layout passes skip the work until a setter marks
                 // a change, and resuming with false avoids starting another layout from inside
                 // this one.
                 Recalc = false;

                 this.ResumeLayout(false);
             }
        }

        /// <summary>
        /// Each paint sets BackColor to Transparent, which the BackColor override also passes to
        /// the label and the picture box. The glyph is drawn only when glyph space exists.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);

            this.BackColor = Color.Transparent;

            if (mGlyphSize != Size.Empty) {
                PaintGlyph(e.Graphics, new Point(this.mGlyphBounds.Left,
                    this.mGlyphBounds.Top));
            }
        }

        /// <summary>
        /// Changing multiline mode marks a recalculation, since wrapping changes the label's
        /// height.
        /// </summary>
        public bool Multiline {
            get {
                return this.mLabel.Multiline;
            }
            set {
                Recalc = true;
                this.mLabel.Multiline = value;
            }
        }

        #region IControl Members

        /// <summary>
        /// The IControl members map onto the panel's own members, so Click here includes the left
        /// clicks forwarded from the children.
        /// </summary>
        event EventHandler IControl.Click {
            add { this.Click += value; }
            remove { this.Click -= value; }
        }

        object IControl.Tag {
            get {
                return this.Tag;
            }
            set {
                this.Tag = value;
            }
        }

        bool IControl.Visible {
            get { return this.Visible; }
            set { this.Visible = value; }
        }

        int IControl.Left {
            get { return this.Left; }
            set { this.Left = value; }
        }

        int IControl.Top {
            get { return this.Top; }
            set { this.Top = value; }
        }

        int IControl.Right {
            get { return this.Right; }
        }

        int IControl.Bottom {
            get { return this.Bottom; }
        }

        Size IControl.Size {
            get { return this.Size; }
            set { this.Size = value; }
        }

        System.Windows.Forms.Padding IControl.Padding {
            get { return this.Padding; }
            set { this.Padding = value; }
        }

        System.Windows.Forms.Padding IControl.Margin {
            get { return this.Margin; }
            set { this.Margin = value; }
        }

        int IControl.Height {
            get { return this.Height; }
            set { this.Height = value; }
        }

        int IControl.Width {
            get { return this.Width; }
            set { this.Width = value; }
        }

        bool IControl.TabStop {
            get { return TabStop; }
            set { TabStop = value; }
        }

        Point IControl.Location {
            get { return this.Location; }
            set { this.Location = value; }
        }

        void IControl.SuspendLayout() {
            this.SuspendLayout();
        }

        void IControl.ResumeLayout(bool performLayout) {
            this.ResumeLayout(performLayout);
        }

        void IControl.Invalidate() {
            this.Invalidate();
        }

        Rectangle IControl.Bounds {
            set { this.Bounds = value; }
        }

        #endregion
    }

    /// <summary>
    /// Describes a local file attachment for a viewer, built from the engine, path, display name,
    /// playback flags and an optional attachment type override.
    /// </summary>
    internal class _LocalFileFileAttachViewData : AttachViewData {

        private string mPath;
        private string mName;
        private bool mPlaySoundNoUI;
        private bool mMustWatchFull;
        private bool mAutoStart;
        private eSurveyAttachmentType mTypeOverride;

        public _LocalFileFileAttachViewData(ExecuteEngine inEngine, string inPath, string inName, bool inPlaySoundNoUI, bool inMustWatchFull, bool inAutoStart, UserLogic.Interfaces.eAttachmentType inTypeOverride) {
            // mSurvey is inherited from AttachViewData and is set to the engine that shows the
            // attachment.
            this.mSurvey = inEngine;

            this.mPath = inPath;
            this.mName = inName;

            this.mPlaySoundNoUI = inPlaySoundNoUI;
            this.mMustWatchFull = inMustWatchFull;
            this.mAutoStart = inAutoStart;
            // The attachment type is converted once here; Unknown means the viewer type is guessed
            // later from the extension.
            this.mTypeOverride = AttachViewData.GetFromAttachmentType(inTypeOverride);
        }

        public override bool AutoStart {
            get { return this.mAutoStart; }
        }

        /// <summary>
        /// Path.GetExtension returns the extension with its leading dot, or an empty string when
        /// the path has none.
        /// </summary>
        public override string GetExtension() {
            return Path.GetExtension(this.mPath);
        }

        /// <summary>
        /// A known override decides the viewer; otherwise the type is guessed from the file
        /// extension.
        /// </summary>
        public override eViewerType GetViewerType() {
            return AttachViewData.GetViewerType((this.mTypeOverride != eSurveyAttachmentType.Unknown) ?
                this.mTypeOverride :
                Logic.SrvAttachHeader.GuessType(this.GetExtension()));
        }

        /// <summary>
        /// Returns the path exactly as given to the constructor, not just the name part.
        /// </summary>
        public override string GetFileName() {
            return this.mPath;
        }

        public override string DisplayName {
            get { return this.mName; }
        }

        public override bool PlaySoundNoUI {
            get { return this.mPlaySoundNoUI; }
        }

        public override bool MustWatchFull {
            get { return this.mMustWatchFull; }
        }
    }
}
