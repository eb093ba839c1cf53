/*
 * A survey navigation bar that lays out five image buttons (start, back, forward, finish, end)
 * around a position label or progress bar, in one of three render styles. The host pushes position
 * data through SetValues or the Count, Index, DisplayIdx and DisplayCount setters, and each change
 * runs UpdateState, which recomputes button visibility and enablement, the text and the progress
 * value, then raises NavStateChanged and ButtonsUpdated. Button clicks, GoBack, GoNext and
 * DoExternalNavigate all go through InnerDoNavigate, which raises IndexChanged and, unless a
 * handler cancels, adopts the index and flags the handler left in the event args. Button images
 * come from embedded resources and can be recoloured pixel by pixel through LoadColorSceme. Right
 * alignment mirrors both the images and the layout.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.Resources;
using SurveyToGo.ExecuteEngines;
using SurveyToGo.Logic;
using SurveyToGo;
using System.Drawing.Design;

namespace SurveyToGo.ControlLib.Pocket
{
  public class NavigatorControl : Control
  {
    #region Constructors
    /// <summary>
    /// Images must be loaded by SetDefaultScheme before the last line reads the start button image
    /// height.
    /// </summary>
    public NavigatorControl(eNavigatorRenderStyle inRenderStyle)
    {
      bool LButtonTabStop = true;
      // Android buttons are created without alpha; the text button always uses the parameterless
      // constructor.
      bool LUseAlpha = inRenderStyle != eNavigatorRenderStyle.Android;
      mRenderStyle = inRenderStyle;

      this.mStartButton = new ImageButton(LUseAlpha);
      this.mStartButton.TabStop = LButtonTabStop;
      // Tab order is forward 0, finish 1, back 2, end 3, start 4, so tabbing reaches the forward
      // path first.
      this.mStartButton.TabIndex = 4;

      this.mBackButton = new ImageButton(LUseAlpha);
      this.mBackButton.TabStop = LButtonTabStop;
      this.mBackButton.TabIndex = 2;
      this.mBackButton.Name = "BackButton";

      this.mForwardButton = new ImageButton(LUseAlpha);
      this.mForwardButton.Name = "ForwardButton";
      this.mForwardButton.TabStop = LButtonTabStop;
      this.mForwardButton.TabIndex = 0;

      this.mFinishButton = new ImageButton(LUseAlpha);
      this.mFinishButton.TabStop = LButtonTabStop;
      this.mFinishButton.TabIndex = 1;
      this.mFinishButton.Name = "FinishButton";

      this.mEndButton = new ImageButton(LUseAlpha);
      this.mEndButton.TabStop = LButtonTabStop;
      this.mEndButton.TabIndex = 3;

      this.mTextButton = new ImageButton();

      this.mProgressBar = new CustomProgressBar();

      // mDefaultScheme starts false, so this call always loads every button image for the current
      // style and alignment.
      SetDefaultScheme();
      mTextButton.Resize += new EventHandler(textButton_Resize);
      mTextButton.TabStop = false;

      mProgressBar.Resize += new EventHandler(progressBar_Resize);

      // PC and Android share the PC font library. Android also overrides the text and progress
      // colours and the control's own background. The text colours reach the label only when
      // UpdateState calls SetTextButtonColor.
      switch (inRenderStyle)
      {
        case eNavigatorRenderStyle.PC: mLib = FontLib.PCGeneralFonts; break;
        case eNavigatorRenderStyle.Android: mLib = FontLib.PCGeneralFonts;
          mTextButton.BackColor = Color.FromArgb(204, 204, 204);
          mProgressForeColor = (Color.FromArgb(164, 198, 57));
          mProgressBackColor = (Color.FromArgb(164, 198, 57));
          mTextColor = (Color.FromArgb(154, 154, 154));
          BackColor = mTextColor; break;
        case eNavigatorRenderStyle.PPC: mLib = FontLib.PDAGeneralFonts; break;
      }

      #region mClick events
      // All five buttons share one handler; InnerDoNavigate tells them apart by comparing sender
      // with each button reference.
      mStartButton.Click += new EventHandler(navigationButton_Click);
      mBackButton.Click += new EventHandler(navigationButton_Click);
      mForwardButton.Click += new EventHandler(navigationButton_Click);
      mFinishButton.Click += new EventHandler(navigationButton_Click);
      mEndButton.Click += new EventHandler(navigationButton_Click);
      #endregion

      #region Controls.Add
      Controls.Add(mStartButton);
      Controls.Add(mBackButton);
      Controls.Add(mForwardButton);
      Controls.Add(mFinishButton);
      Controls.Add(mEndButton);
      Controls.Add(mTextButton);
      Controls.Add(mProgressBar);
      #endregion

      // Initial height only; for non-PPC styles, ReArrangeButtons adds padding on every resize.
      Height = mStartButton.Image.Height;
    }

    /// <summary>
    /// Reloads the unmodified images only while a custom scheme is in effect, or on the first call.
    /// Once the default scheme is showing, repeated calls do nothing.
    /// </summary>
    public void SetDefaultScheme()
    {
      if (!mDefaultScheme) {
        LoadAllButtons();
        mTextButton.ForeColor = mTextColor;
        mDefaultScheme = true;
      }
    }

    /// <summary>
    /// When right-aligned, the start button gets the end image, back gets forward, forward gets
    /// back and end gets start, so the arrows point the other way. Finish uses the same image in
    /// both cases.
    /// </summary>
    private void LoadAllButtons()
    {
      LoadButtonImages(mFinishButton, mRenderStyle == eNavigatorRenderStyle.Android ? "finish_btn" : "NavFinishButton");

      if (mRightAligned)
      {
        LoadButtonImages(mStartButton, mRenderStyle == eNavigatorRenderStyle.Android ? "fast_forward_btn" : "NavEndButton");
        LoadButtonImages(mBackButton, mRenderStyle == eNavigatorRenderStyle.Android ? "forward_btn" : "NavForwardButton");
        LoadButtonImages(mForwardButton, mRenderStyle == eNavigatorRenderStyle.Android ? "back_btn" : "NavBackButton");
        LoadButtonImages(mEndButton, mRenderStyle == eNavigatorRenderStyle.Android ? "fast_back_btn" : "NavStartButton");
      }
      else
      {
        LoadButtonImages(mStartButton, mRenderStyle == eNavigatorRenderStyle.Android ? "fast_back_btn" : "NavStartButton");
        LoadButtonImages(mBackButton, mRenderStyle == eNavigatorRenderStyle.Android ? "back_btn" : "NavBackButton");
        LoadButtonImages(mForwardButton, mRenderStyle == eNavigatorRenderStyle.Android ? "forward_btn" : "NavForwardButton");
        LoadButtonImages(mEndButton, mRenderStyle == eNavigatorRenderStyle.Android ? "fast_forward_btn" : "NavEndButton");
      }
    }

    #endregion

    #region Color Scheme
    /// <summary>
    /// SetDefaultScheme runs first to restore the stock images. Recolouring matches pixels against
    /// the stock colours in kRegularBtn and its siblings, and an already recoloured image would no
    /// longer contain them.
    /// </summary>
    public void LoadColorSceme(PCInstanceProp inPCProps)
    {
      mColorProps = inPCProps;
      SetDefaultScheme();
      // Order is inner, inner border, fill, border. It must match the kRegularBtn, kPressedBtn and
      // kDisabledBtn arrays, because RecolorImage pairs entries by index.
      Color[] LRegularBtnColors = new Color[] {      
        inPCProps.Colors.NavBtnInner, 
        inPCProps.Colors.NavBtnInnerBorder,
        inPCProps.Colors.NavBtnFill,
        inPCProps.Colors.NavBtnBorder,
      };
      Color[] LPressedBtnColors = new Color[] {      
        inPCProps.Colors.NavBtnInnerPressed, 
        inPCProps.Colors.NavBtnInnerBorderPressed,
       inPCProps.Colors.NavBtnFillPressed,
        inPCProps.Colors.NavBtnBorderPressed,
      };
      Color[] LDisabledBtnColors = new Color[] {      
        inPCProps.Colors.NavBtnInnerDisabled, 
        inPCProps.Colors.NavBtnInnerBorderDisabled,
        inPCProps.Colors.NavBtnFillDisabled,
        inPCProps.Colors.NavBtnBorderDisabled,
      };
      // A group whose four colours are all Empty becomes null, so RecolorButton leaves that image
      // state as loaded.
      if (!HasColorOtherThanEmpty(LRegularBtnColors)) LRegularBtnColors = null;
      if (!HasColorOtherThanEmpty(LPressedBtnColors)) LPressedBtnColors = null;
      if (!HasColorOtherThanEmpty(LDisabledBtnColors)) LDisabledBtnColors = null;
      RecolorButton(mStartButton, LRegularBtnColors, LPressedBtnColors, LDisabledBtnColors);
      RecolorButton(mBackButton, LRegularBtnColors, LPressedBtnColors, LDisabledBtnColors);
      RecolorButton(mForwardButton, LRegularBtnColors, LPressedBtnColors, LDisabledBtnColors);
      RecolorButton(mFinishButton, LRegularBtnColors, LPressedBtnColors, LDisabledBtnColors);
      RecolorButton(mEndButton, LRegularBtnColors, LPressedBtnColors, LDisabledBtnColors);
      // An Empty text colour keeps whatever colour is currently in use.
      if (inPCProps.Colors.NavBarTextColor != Color.Empty) { 
        mTextColor = inPCProps.Colors.NavBarTextColor;
        mTextButton.ForeColor=mTextColor;
      }
      // Marks the scheme as custom. The next SetDefaultScheme then reloads the stock images, and
      // RefreshLayout re-applies mColorProps after reloading.
      mDefaultScheme = false;
    }

    /// <summary>
    /// Returns true at the first entry that is not Color.Empty. A zero-length array gives false.
    /// </summary>
    private bool HasColorOtherThanEmpty(Color[] inArray) { 
      bool LRes=false;
      foreach(Color vColor in inArray) { 
         if(vColor!= Color.Empty) { 
           LRes=true; 
           break;
         }
      }
      return LRes;
    }

    /// <summary>
    /// The normal, pressed and disabled images are handled independently, and a null colour array
    /// skips that image.
    /// </summary>
    private void RecolorButton(ImageButton inButton,
      Color[] inRegularBtnColors, Color[] inPressedBtnColors, Color[] inDisabledBtnColors)
    {
      if (inRegularBtnColors != null)
      {
        inButton.Image = RecolorImage(inButton.Image,
          kRegularBtn, inRegularBtnColors);
      }
      if (inPressedBtnColors != null)
      {
        inButton.PressedImage = RecolorImage(inButton.PressedImage,
          kPressedBtn, inPressedBtnColors);
      }
      if (inDisabledBtnColors != null)
      {
        inButton.DisabledImage = RecolorImage(inButton.DisabledImage,
          kDisabledBtn, inDisabledBtnColors);
      }
    }

    /// <summary>
    /// enable pixel recolor on indexed bmp
    /// </summary>
    private Bitmap CreateNonIndexedImage(Image src)
    {
      // The source image is drawn into a new 32bpp ARGB bitmap, so the returned copy accepts
      // SetPixel and the source stays untouched.
      Bitmap newBmp = new Bitmap(src.Width, src.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
      using (Graphics gfx = Graphics.FromImage(newBmp))
      {
        gfx.DrawImage(src, 0, 0);
      }
      return newBmp;
    }

    /// <summary>
    /// returns a recolored copy of ioImage, or ioImage itself when nothing matched
    /// </summary>
    /// <param name="ioImage">image to recolor</param>
    /// <param name="inOrigColors">original colors list (4 colors:inner, border, fill, line)</param>
    /// <param name="inNewColors">new colors list (4 colors:inner, border, fill, line)</param>
    private Image RecolorImage(Image ioImage, Color[] inOrigColors, Color[] inNewColors)
    {
      Bitmap LBmp = ioImage as Bitmap;
      bool LNonIndexed = false;
      if (LBmp != null)
      {
        // Every pixel is checked against the original colours in index order, and the first match
        // with a non-empty replacement wins. Example: kRegularBtn has black at entries 1 and 3. If
        // the new entry 1 is set, all black pixels take entry 1's colour; entry 3 applies only
        // when the new entry 1 is Empty.
        for (int x = 0; x < LBmp.Width; x++)
        {
          for (int y = 0; y < LBmp.Height; y++)
          {
            for (int i = 0; i < inOrigColors.Length; i++)
            {
              if (LBmp.GetPixel(x, y) == inOrigColors[i] && inNewColors[i] != Color.Empty)
              {
                // The copy is made just before the first write, so the loaded image is never
                // modified. Later reads come from the copy, whose unvisited pixels still equal the
                // source.
                if (!LNonIndexed)
                {
                  LNonIndexed = true;
                  LBmp = CreateNonIndexedImage(LBmp);
                }
                LBmp.SetPixel(x, y, inNewColors[i]);
                break;
              }
            }
          }
        }
      }
      return LBmp;
    }

    #endregion

    #region Load images
    /// <summary>
    /// Builds three embedded resource names from style-dependent parts. Examples: PC gives
    /// Graphics.NavStartButtonBig.PNG and Graphics.NavStartButtonPressedBig.PNG; PPC gives
    /// Graphics.NavStartButton.PNG; Android gives Graphics_Android.back_btn_normal.png and
    /// Graphics_Android.back_btn_pressed.png.
    /// </summary>
    private void LoadButtonImages(ImageButton button, string imageName)
    {
      string LSuffix = ".PNG";
      string LPressedSuffix = "Pressed";
      string LDisabledSuffix = "Disabled";
      string LNormalSuffix = string.Empty;
      string LPrefix = "Graphics.";
      switch (mRenderStyle)
      {
        case eNavigatorRenderStyle.PC: LSuffix = "Big.PNG"; break;
        case eNavigatorRenderStyle.Android: LSuffix = ".png"; LNormalSuffix = "_normal"; LPressedSuffix = "_pressed"; LDisabledSuffix = "_disabled"; LPrefix = "Graphics_Android."; break;
        case eNavigatorRenderStyle.PPC: break;
      }
      button.Image = LoadButtonImage(LPrefix + imageName + LNormalSuffix + LSuffix);
      button.PressedImage = LoadButtonImage(LPrefix + imageName + LPressedSuffix + LSuffix);
      button.DisabledImage = LoadButtonImage(LPrefix + imageName + LDisabledSuffix + LSuffix);
    }

    private static Image LoadButtonImage(string imageName)
    {
      // The name is resolved under the SurveyToGo.ControlLib.Pocket resource namespace. An unknown
      // name yields a null stream, and the Bitmap constructor then throws.
      return ControlUtil.ResizeBitmapFactor(new Bitmap(
      Assembly.GetExecutingAssembly().GetManifestResourceStream("SurveyToGo.ControlLib.Pocket." + imageName)));
    }

    #endregion

    #region Event firing
    /// <summary>
    /// Handlers receive the same args object that InnerDoNavigate reads back afterwards, so Cancel
    /// and the values they set take effect.
    /// </summary>
    protected virtual void OnIndexChanged(IdxChangeEventArgs e)
    {
      if (IndexChanged != null)
        IndexChanged(this, e);
    }
    #endregion

    #region Properties

    public bool IsAtEnd
    {
      get { return mIsAtEnd; }
    }

    /// <summary>
    /// Public entry to UpdateState for callers that changed state the control cannot observe, such
    /// as the static texts.
    /// </summary>
    public void DoUpadateState()
    {
      UpdateState();
    }
    /// <summary>
    /// Central recomputation, run by most setters and after every navigation. It derives everything
    /// from mIndex, mCount, the display values and the hide and can flags.
    /// </summary>
    protected void UpdateState()
    {
      // Example: at Index 1 with mCanRwd false, start and back are disabled; at Index 2 both are
      // enabled.
      mStartButton.Enabled = (Index > 1 || mCanRwd);
      mBackButton.Enabled = (Index > 1 || mCanRwd);
      mBackButton.Visible = (!mHideBack && !mHideBackUL);
      // Finish takes forward's place. It is shown exactly when forward is hidden, unless
      // mHideForwardUL hides both. Example: Index 10, Count 10, mCanFwd false hides forward and
      // shows an enabled finish.
      mForwardButton.Visible = ((Index < Count || mCanFwd) && !mHideForwardUL);
      mFinishButton.Visible = (!mForwardButton.Visible && !mHideForwardUL);
      mFinishButton.Enabled = !mForwardButton.Visible;
      // While mHideEnd is set, end visibility is left as the HideEnd setter made it.
      if (!mHideEnd)
      {
        if (mRenderStyle == eNavigatorRenderStyle.Android)
          mEndButton.Visible = true;
        else
          mEndButton.Visible = (Index < Count || mCanFwd);
      }
      // End is enabled by ShowEndButton or by an earlier back or start navigation (mAfterBack).
      // Android additionally requires Index below Count.
      if (mRenderStyle == eNavigatorRenderStyle.Android)
        mEndButton.Enabled = mIndex < mCount && (mShowEndButton || mAfterBack);
      else
        mEndButton.Enabled = mShowEndButton || mAfterBack;
      // The label and bar are hidden with transparent colours rather than Visible, so the layout
      // does not shift. They also hide when mDisplayIdx is 0 or below.
      SetTextButtonColor(!mHideNumOfQuestions && mDisplayIdx > 0);
      // Example: display index 3, text "of", display count 10 gives "3 of 10".
      string LNewText = mDisplayIdx.ToString() + " " + mPosFullText + " " + mDisplayCount.ToString();
      // mIsAtEnd is already true at Index == Count, but the end text appears only past Count,
      // which the finish button produces with Count + 1.
      mIsAtEnd = Index >= mCount;
      LNewText = Index <= mCount ? LNewText : mPosEndText; //if we are not after end of survey, print normal text
      mTextButton.Text = LNewText;
      // The progress value is only written within the display range. Exceptions from the bar are
      // swallowed so the rest of the update still runs.
      if (mDisplayIdx <= mDisplayCount) {
        try
        {
          mProgressBar.Value = mDisplayIdx;
        }
        catch {
          // ignored
        }
      }
      // Fonts are chosen after the text is set, because the size depends on the text length.
      SetFonts();
      mTextButton.RightToLeft = mUIRTL ? RightToLeft.Yes : RightToLeft.No;
      ControlUtil.InvalidateRecursive(this);
      // Both events fire on every call, after the repaint has been requested.
      if (NavStateChanged != null) {
        this.NavStateChanged(this, EventArgs.Empty);
      }
      if (ButtonsUpdated != null) {
        this.ButtonsUpdated(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// True applies the stored label and progress colours; false makes them transparent.
    /// </summary>
    private void SetTextButtonColor(bool inVisible)
    {
      if (inVisible)
      {
        mTextButton.ForeColor = mTextColor;
        mProgressBar.BackColor = mProgressBackColor;
        mProgressBar.ForeColor = mProgressForeColor;
      }
      else
      {
        mTextButton.ForeColor = Color.Transparent;
        mProgressBar.BackColor = Color.Transparent;
        mProgressBar.ForeColor = Color.Transparent;
      }
    }

    /// <summary>
    /// Updates visibility directly without UpdateState. The start button needs both HideBack and
    /// HideStart false, and UpdateState never changes start visibility afterwards.
    /// </summary>
    public bool HideBack
    {
      get { return mHideBack; }
      set
      {
        mHideBack = value;
        mBackButton.Visible = (!mHideBack && !mHideBackUL);
        mStartButton.Visible = (!mHideBack && !mHideStart);
      }
    }

    /// <summary>
    /// Sets visibility immediately. UpdateState only recomputes end visibility while this is false.
    /// </summary>
    public bool HideEnd
    {
      get { return mHideEnd; }
      set
      {
        mHideEnd = value;
        mEndButton.Visible = (!mHideEnd);
      }
    }

    public bool HideStart
    {
      get { return mHideStart; }
      set
      {
        mHideStart = value;
        mStartButton.Visible = (!mHideBack && !mHideStart);
      }
    }

    /// <summary>
    /// Also overwritten from HideForwardAndFinish after each accepted navigation in
    /// InnerDoNavigate. The setter recomputes only on an actual change.
    /// </summary>
    public bool HideForwardUL
    {
      get { return mHideForwardUL; }
      set
      {
        if (value != mHideForwardUL)
        {
          mHideForwardUL = value;
          UpdateState();
        }
      }
    }

    /// <summary>
    /// Also overwritten from the event's HideBack after each accepted navigation.
    /// </summary>
    public bool HideBackUL
    {
      get { return mHideBackUL; }
      set
      {
        if (value != mHideBackUL)
        {
          mHideBackUL = value;
          UpdateState();
        }
      }
    }

    /// <summary>
    /// Applies the colours at once without checking mDisplayIdx; the next UpdateState also applies
    /// the mDisplayIdx &gt; 0 rule.
    /// </summary>
    public bool HideNumOfQuestion
    {
      get { return mHideNumOfQuestions; }
      set
      {
        mHideNumOfQuestions = value;
        SetTextButtonColor(!mHideNumOfQuestions);
      }
    }

    /// <summary>
    /// Switches between the label and the progress bar, so only one of them is visible after a
    /// change.
    /// </summary>
    public bool UseProgressBar
    {
      get { return mUseProgressBar; }
      set
      {
        if (value != mUseProgressBar)
        {
          mUseProgressBar = value;
          mTextButton.Visible = !mUseProgressBar;
          mProgressBar.Visible = mUseProgressBar;
        }
      }
    }
    public bool ShowEndButton
    {
      get { return mShowEndButton; }
      set
      {
        mShowEndButton = value;
        UpdateState();
      }
    }

    /// <summary>
    /// Sets all four values with a single UpdateState instead of four. It also clears mAfterBack,
    /// so the end button then depends on ShowEndButton again.
    /// </summary>
    public void SetValues(int inCount, int inDisplayCount, int inCurrIdx, int inCurrDisplayIdx)
    {
      mCount = inCount;
      mDisplayCount = inDisplayCount;
      mProgressBar.Maximum = mDisplayCount;
      mIndex = inCurrIdx;
      mDisplayIdx = inCurrDisplayIdx;
      mAfterBack = false;
      UpdateState();
    }

    public int Count
    {
      get { return mCount; }
      set
      {
        mCount = value;
        UpdateState();
      }
    }
    /// <summary>
    /// Index and Count are 1-based; start and back stay disabled at Index 1 unless rewinding is
    /// allowed.
    /// </summary>
    private int mIndex = 1;

    public int Index
    {
      get { return mIndex; }
      set
      {
        mIndex = value;
        UpdateState();
      }
    }
    private int mCount = 1;

    private int mDisplayIdx = 1;

    public int DisplayIdx
    {
      get { return mDisplayIdx; }
      set
      {
        mDisplayIdx = value;
        UpdateState();
      }
    }
    private int mDisplayCount = 1;

    /// <summary>
    /// The bar may reject the maximum, but the value is stored and the state updated anyway.
    /// </summary>
    public int DisplayCount
    {
      get { return mDisplayCount; }
      set
      {
        mDisplayCount = value;
        try
        {
          mProgressBar.Maximum = value;
        }
        catch {
          //ignored
        }
        UpdateState();
      }
    }

    #endregion

    #region Resizing

    void textButton_Resize(object sender, EventArgs e)
    {
      this.mTextButton.Invalidate();
    }
    void progressBar_Resize(object sender, EventArgs e)
    {
      this.mProgressBar.Invalidate();
    }

    /// <summary>
    /// Every resize rebuilds the whole layout from the current client size and alignment.
    /// </summary>
    protected override void OnResize(EventArgs e)
    {
      base.OnResize(e);
      ReArrangeButtons();
    }

    /// <summary>
    /// The control is hidden while the child bounds change, then given back the visibility the
    /// host last set, to avoid drawing partial layouts.
    /// </summary>
    protected void ReArrangeButtons()
    {
      // mArranging brackets each Visible change, so SetVisibleCore does not record the temporary
      // hide as the host's wish.
      mArranging = true;
      Visible = false;
      mArranging = false;
      int LBtnYPadding = 0;
      int LTextXPadding = 0;
      int LTextMinXPadding = 0;
      int LFactor = -1;

      mProgressBar.RightToLeft = mRightAligned ? RightToLeft.Yes : RightToLeft.No;
      mProgressBar.RightToLeftLayout = mRightAligned;
      if (mRenderStyle == eNavigatorRenderStyle.PPC)
      {
        Height = mStartButton.Image.Height;
      }
      else
      {
        try
        {
          LFactor = (int)FontLib.PCGeneralFonts.FontFactor;
        }
        catch {
          //ignored
        }
        // Example: a 40 px image with font factor 2 gives 40 + 4 * 2 = 48 px; a factor of 0 or an
        // exception gives 44 px.
        Height = mStartButton.Image.Height + 4 * (LFactor < 1 ? 1 : LFactor);
        LBtnYPadding = 2;
        LTextXPadding = 2;
        LTextMinXPadding = 6;
      }
      if (mRenderStyle == eNavigatorRenderStyle.Android)
      {
        // Android resets start, back and end to empty bounds, so a hidden button takes zero width
        // and its Left and Right read 0 in the calculations that follow.
        mStartButton.Bounds = Rectangle.Empty;
        mBackButton.Bounds = Rectangle.Empty;
        mEndButton.Bounds = Rectangle.Empty;

        if (mRightAligned)
        {
          if (!HideEnd)
            mEndButton.Bounds = new Rectangle(0, LBtnYPadding, mEndButton.Image.Width, ClientSize.Height);
          mForwardButton.Bounds = new Rectangle(mEndButton.Right + LTextXPadding, LBtnYPadding, mBackButton.Image.Width, ClientSize.Height);
          mFinishButton.Bounds = new Rectangle(mEndButton.Right + LTextXPadding, LBtnYPadding, mBackButton.Image.Width, ClientSize.Height);
          if (!HideStart && !HideBack)
            mStartButton.Bounds = new Rectangle(ClientSize.Width - mStartButton.Image.Width - LTextXPadding, LBtnYPadding, mStartButton.Image.Width, ClientSize.Height);

          if (!HideBack)
          {
            // Width taken at the right edge by the start button, or 0 when start was not placed,
            // so back sits directly left of start.
            int LBackPadd = mStartButton.Left > 0 ? ClientSize.Width - mStartButton.Left : 0;
            mBackButton.Bounds = new Rectangle(ClientSize.Width - mBackButton.Image.Width - LBackPadd - LTextXPadding, LBtnYPadding, mBackButton.Image.Width, ClientSize.Height);

          }
          int LTextRPadd = mBackButton.Left > 0 ? ClientSize.Width - mBackButton.Left : 0;
          // Example: width 480, padding 2, forward right edge 60, back left edge 400. LTextRPadd
          // is 80, so the label starts at 62 with width 480 - 60 - 80 - 4 = 336, ending 2 px
          // before back.
          mTextButton.Bounds = new Rectangle(mForwardButton.Right + LTextXPadding, LBtnYPadding, ClientSize.Width - mForwardButton.Right - LTextRPadd - 2 * LTextXPadding, ClientSize.Height - 2 * LBtnYPadding);
          // The bar starts 16 px down; with padding 2 its height is the client height minus 32.
          mProgressBar.Bounds = new Rectangle(mForwardButton.Right + LTextXPadding, LBtnYPadding + 14, ClientSize.Width - mForwardButton.Right - LTextRPadd - 2 * LTextXPadding, ClientSize.Height - 16 * LBtnYPadding);
        }
        else
        {
          if (!HideStart && !HideBack)

            mStartButton.Bounds = new Rectangle(0, LBtnYPadding, mStartButton.Image.Width, ClientSize.Height);
          if (!HideBack)
            mBackButton.Bounds = new Rectangle(mStartButton.Right + LTextXPadding, LBtnYPadding, mBackButton.Image.Width, ClientSize.Height);

          // The extra gap is added only when end is shown. A hidden end has empty bounds, so its
          // Width contributes 0.
          int LTextEndPadd = 0;
          if (!HideEnd)
          {
            LTextEndPadd += LTextXPadding;
            mEndButton.Bounds = new Rectangle(ClientSize.Width - mEndButton.Image.Width - LTextXPadding, LBtnYPadding, mEndButton.Image.Width, ClientSize.Height);
          }
          mForwardButton.Bounds = new Rectangle(ClientSize.Width - mForwardButton.Image.Width - mEndButton.Width - LTextXPadding - LTextEndPadd, LBtnYPadding, mForwardButton.Image.Width, ClientSize.Height);
          mFinishButton.Bounds = new Rectangle(ClientSize.Width - mForwardButton.Image.Width - mEndButton.Width - LTextXPadding - LTextEndPadd, LBtnYPadding, mForwardButton.Image.Width, ClientSize.Height);
          mTextButton.Bounds = new Rectangle(mBackButton.Right + LTextXPadding, LBtnYPadding, mForwardButton.Left - mBackButton.Right - 2 * LTextXPadding, ClientSize.Height - 2 * LBtnYPadding);
          mProgressBar.Bounds = new Rectangle(mBackButton.Right + LTextXPadding, LBtnYPadding + 14, mForwardButton.Left - mBackButton.Right - 2 * LTextXPadding, ClientSize.Height - 16 * LBtnYPadding);
        }
      }
      else
      {
        // Non-Android right alignment only moves buttons horizontally; their sizes and vertical
        // positions stay as they were.
        if (mRightAligned)
        {
          mEndButton.Left = 0;
          mForwardButton.Left = mEndButton.Right + LTextXPadding;
          mStartButton.Left = ClientSize.Width - mStartButton.Image.Width - LTextXPadding;
          mBackButton.Left = mStartButton.Left - mBackButton.Image.Width - LTextXPadding;
          mFinishButton.Left = mForwardButton.Left;

          mTextButton.Left = mForwardButton.Right;
          mProgressBar.Bounds = new Rectangle(mForwardButton.Right + LTextXPadding + LTextMinXPadding, LBtnYPadding + 2, mBackButton.Left - mForwardButton.Right - 2 * LTextMinXPadding - 2 * LTextXPadding, ClientSize.Height - 4 * LBtnYPadding);
        }
        else
        {
          mStartButton.Bounds = new Rectangle(0, LBtnYPadding, mBackButton.Image.Width, ClientSize.Height);
          mBackButton.Bounds = new Rectangle(mStartButton.Right + LTextXPadding, LBtnYPadding, mBackButton.Image.Width, ClientSize.Height);
          mEndButton.Bounds = new Rectangle(ClientSize.Width - mEndButton.Image.Width - LTextXPadding, LBtnYPadding, mEndButton.Image.Width, ClientSize.Height);
          mForwardButton.Bounds = new Rectangle(mEndButton.Left - mForwardButton.Image.Width - LTextXPadding, LBtnYPadding, mForwardButton.Image.Width, ClientSize.Height);
          mFinishButton.Bounds = new Rectangle(mEndButton.Left - mForwardButton.Image.Width - LTextXPadding, LBtnYPadding, mForwardButton.Image.Width, ClientSize.Height);
          mTextButton.Bounds = new Rectangle(mBackButton.Right + LTextXPadding, LBtnYPadding, mForwardButton.Left - mBackButton.Right - 2 * LTextXPadding, ClientSize.Height - 2 * LBtnYPadding);
          mProgressBar.Bounds = new Rectangle(mBackButton.Right + LTextXPadding + LTextMinXPadding, LBtnYPadding + 2, mForwardButton.Left - mBackButton.Right - 2 * LTextMinXPadding - 2 * LTextXPadding, ClientSize.Height - 4 * LBtnYPadding);
        }
      }
      mArranging = true;
      // Restores the visibility the host last requested, which may be false.
      Visible = mHostVisible;
      mArranging = false;
    }

    /// <summary>
    /// Records visibility only when it comes from outside ReArrangeButtons.
    /// </summary>
    protected override void SetVisibleCore(bool value)
    {
      if (!mArranging)
        mHostVisible = value;
      base.SetVisibleCore(value);
    }

    public bool HasBack
    {
      // True only when back is not hidden by HideBack and UpdateState left it enabled.
      get { return !mHideBack && mBackButton.Enabled; }
    }
    #endregion
    public event EventHandler ButtonsUpdated;

    /// <summary>
    /// A change rebuilds layout, images, scheme and state together, since the images are mirrored.
    /// </summary>
    public bool RightAligned
    {
      get { return mRightAligned; }
      set
      {
        if (mRightAligned != value)
        {
          mRightAligned = value;
          RefreshLayout();
        }
      }
    }

    /// <summary>
    /// Reloading images discards any recolouring, so a custom scheme is re-applied from mColorProps
    /// afterwards. A custom scheme exists only after LoadColorSceme, which stores mColorProps.
    /// </summary>
    public void RefreshLayout()
    {
      ReArrangeButtons();
      LoadAllButtons();
      if (!mDefaultScheme)
      {
        // Set true first so the SetDefaultScheme call inside LoadColorSceme skips reloading the
        // images just loaded. LoadColorSceme then sets it false again.
        mDefaultScheme = true;
        LoadColorSceme(mColorProps);
      }
      UpdateState();
    }

    #region Event handlers

    /// <summary>
    /// e must be an IdxChangeEventArgs: InnerDoNavigate casts it and uses it instead of the args it
    /// built.
    /// </summary>
    public void DoExternalNavigate(EventArgs e)
    {
      InnerDoNavigate(kExternalSender, e, false, false);
    }

    /// <summary>
    /// Programmatic navigation is identical to a click, except that no log description is set.
    /// </summary>
    public void GoBack()
    {
      InnerDoNavigate(mBackButton, EventArgs.Empty, false, false);
    }

    /// <summary>
    /// The auto-advance flag is passed through to the event args for handlers.
    /// </summary>
    public void GoNext(bool inIsAutoAdvance)
    {      
      InnerDoNavigate(mForwardButton, EventArgs.Empty, false, inIsAutoAdvance);
    }

    /// <summary>
    /// Write-only. It lets forward or end stay available beyond Count, and it is overwritten by
    /// each accepted navigation.
    /// </summary>
    public bool CanFwd
    {
      set
      {
        if (mCanFwd != value)
        {
          mCanFwd = value;
          UpdateState();
        }
      }
    }

    public bool CanRwd
    {
      set
      {
        if (mCanRwd != value)
        {
          mCanRwd = value;
          UpdateState();
        }
      }
    }

    private void navigationButton_Click(object sender, EventArgs e)
    {
      InnerDoNavigate(sender, e, true, false);
    }

    /// <summary>
    /// Builds event args from the sender, raises IndexChanged, then applies or rolls back the
    /// result. The return value is false only when a handler cancelled.
    /// </summary>
    private bool InnerDoNavigate(object sender, EventArgs e, bool inLogClick, bool inIsAutoAdvance)
    {
      IdxChangeEventArgs LEvent = IdxChangeEventArgs.CreateEmptyArgs();
      // Saved so a cancelled navigation can restore the end button's enabling state.
      bool LPrevAfterBack = mAfterBack;

      LEvent.NewIndex = mIndex;
      LEvent.Refresh = mRefresh;
      LEvent.IsAutoAdvance = inIsAutoAdvance;

      if (sender == mStartButton)
      {
        // Answering No sets LEvent to null, so no event is raised and the method returns true.
        if (MsgBox.Show(null,
        mMsgSureNavToStart, mMsgTitle, MessageBoxButtons.YesNo,
        MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
        {
          LEvent.Fwd = false;
          LEvent.NewIndex = 1;
          LEvent.NavDir = eNavDir.Home;
          mStartButton.Enabled = false;
          mAfterBack = true;
          LEvent.LogDescription = inLogClick ? "Start Button Click" : string.Empty;
        }
        else {
          LEvent = null;
        }
      }
      else if (sender == mBackButton)
      {
        LEvent.Fwd = false;
        LEvent.CanFwd = true;
        // Example: at Index 5, back requests 4 and marks forward as possible.
        LEvent.NewIndex--;
        LEvent.NavDir = eNavDir.Back;
        LEvent.LogDescription = inLogClick ? "Back Button Click" : string.Empty;
        mAfterBack = true;
      }
      else if (sender == mForwardButton)
      {
        LEvent.NewIndex++;
        LEvent.NavDir = eNavDir.Next;
        LEvent.LogDescription = inLogClick ? "Next Button Click" : string.Empty;
      }
      else if (sender == mFinishButton)
      {
        // Count + 1 lies past the last item, so an accepted finish makes UpdateState show the end
        // text.
        LEvent.NewIndex = Count + 1;
        LEvent.NavDir = eNavDir.Next;
        LEvent.LogDescription = inLogClick ? "Finish Button Click" : string.Empty;
      }
      else if (sender == mEndButton)
      {
        LEvent.NewIndex = Count;
        LEvent.NavDir = eNavDir.End;
        mAfterBack = false;
        LEvent.LogDescription = inLogClick ? "End Button Click" : string.Empty;
      }

      // A string sender matches none of the button branches above, so for external calls the
      // caller's args replace the built ones entirely.
      if (sender.ToString() == kExternalSender) { 
        LEvent=(IdxChangeEventArgs)e;
      }

      if (LEvent != null)
      {
        OnIndexChanged(LEvent);
        // An accepted event's values are written straight into the fields, not through the
        // setters, so UpdateState runs once. Handlers must therefore fill DisplayIdx, CanFwd,
        // CanRwd and the hide flags.
        if (!LEvent.Cancel)
        {
          mIndex = LEvent.NewIndex;
          mDisplayIdx = LEvent.DisplayIdx;
          mCanFwd = LEvent.CanFwd;
          mCanRwd = LEvent.CanRwd;
          mHideForwardUL = LEvent.HideForwardAndFinish;
          mHideBackUL = LEvent.HideBack;
          UpdateState();
        }
        else
        {
          // On cancel only mAfterBack is restored. UpdateState recomputes the start button's
          // Enabled state, which was cleared above.
          mAfterBack = LPrevAfterBack;
          UpdateState();
        }
      }
      return LEvent == null || !LEvent.Cancel;
    }

    #endregion
    /// <summary>
    /// Font size depends on text length. PPC example: "12 of 120" (9 characters) uses
    /// Arial85Regular, while "120 of 1200" (11 characters) uses Arial75Regular. PC switches to the
    /// smaller bold font at 10 characters.
    /// </summary>
    public void SetFonts()
    {
      mTextButton.Font = null;
      switch (mRenderStyle)
      {
        case eNavigatorRenderStyle.PPC: mTextButton.Font = (mTextButton.Text.Length >= 11) ? mLib.Arial75Regular : mLib.Arial85Regular; break;
        case eNavigatorRenderStyle.PC: mTextButton.Font = (mTextButton.Text.Length >= 10) ? mLib.Arial12Bold : mLib.Arial16Bold; break;
        case eNavigatorRenderStyle.Android: mTextButton.Font = mLib.Tahoma975Bold; break;
      }
    }

    /// <summary>
    /// The texts are static, so they apply to every instance, and only from each instance's next
    /// UpdateState.
    /// </summary>
    public static void SetTexts(string inPosFullText, string inPosEndText, bool inUIRTL, string inAppTitle, string inSureNavToStart)
    {
      mPosFullText = inPosFullText;
      mPosEndText = inPosEndText;
      mUIRTL = inUIRTL;
      mMsgTitle = inAppTitle;
      mMsgSureNavToStart = inSureNavToStart;
    }

    #region Constants
    protected const string kExternalSender = "ExternalSender";

    #region Button colors
    /// <summary>
    /// Stock colours searched for in the loaded images, in the order inner, inner border, fill,
    /// border.
    /// </summary>
    private static readonly Color[] kRegularBtn = new Color[] {      
        Color.FromArgb(0, 255, 255), 
        Color.FromArgb(0, 0, 0),
        Color.FromArgb(192, 192, 192),
        Color.FromArgb(0, 0, 0),
    };
    private static readonly Color[] kPressedBtn = new Color[] {      
        Color.FromArgb(0, 255, 255), 
        Color.FromArgb(0, 0, 0),
        Color.FromArgb(128, 128, 128),
        Color.FromArgb(0, 0, 0),
    };
    private static readonly Color[] kDisabledBtn = new Color[] {      
        Color.FromArgb(128, 128, 128), 
        Color.FromArgb(0, 0, 0),
        Color.FromArgb(192, 192, 192),
        Color.FromArgb(0, 0, 0),
    };
    #endregion
    protected const string kPosFormatFull = "{0} {1} {2}";
    public enum eNavigatorRenderStyle { PPC, PC, Android };

    #endregion

    #region Variables
    protected eNavigatorRenderStyle mRenderStyle;
    private bool mRightAligned = false;
    private bool mCanFwd = false;
    private bool mCanRwd = false;
    /// <summary>
    /// Set by back and start navigation and cleared by end, SetValues and Android-free paths alike;
    /// UpdateState uses it to enable the end button.
    /// </summary>
    private bool mAfterBack = false;
    private bool mHideBack = false;
    private bool mHideEnd = false;
    private bool mHideStart = false;
    private bool mHideNumOfQuestions = false;
    private bool mUseProgressBar = false;
    protected static string mPosFullText = "of";
    protected static string mPosEndText = "End";
    /// <summary>
    /// The UL hide flags come from navigation results, separately from HideBack and HideEnd, and
    /// either source can hide a button.
    /// </summary>
    private bool mHideForwardUL = false;
    private bool mHideBackUL = false;
    protected static bool mUIRTL = false;
    private static string mMsgSureNavToStart = "Are you sure you want to navigate back to the start of the survey?";
    private static string mMsgTitle = "SurveyToGo";
    private FontLib mLib;
    private PCInstanceProp mColorProps;
    /// <summary>
    /// The visibility last requested by the host, restored after each layout pass.
    /// </summary>
    private bool mHostVisible = true;
    private bool mArranging = false;
    #endregion

    #region Events

    public delegate void IdxChangeEventHandler(object sender, IdxChangeEventArgs e);
    public event IdxChangeEventHandler IndexChanged;
    public event EventHandler NavStateChanged;

    #endregion

    #region Designer Variables

    private bool mShowEndButton = false;
    /// <summary>
    /// True while the buttons show unmodified resource images.
    /// </summary>
    private bool mDefaultScheme = false;
    private Color mTextColor = Color.Black;
    private Color mProgressBackColor = SystemColors.Control;
    private Color mProgressForeColor = Color.LimeGreen;
    private ImageButton mStartButton;
    private ImageButton mBackButton;
    private ImageButton mForwardButton;
    private ImageButton mFinishButton;
    private ImageButton mEndButton;

    private ImageButton mTextButton;

    private CustomProgressBar mProgressBar;

    #endregion
    private bool mRefresh = true;
    private bool mIsAtEnd = false;

    /// <summary>
    /// Each child is nulled after disposal, so a second Dispose call skips it.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
      if (disposing)
      {
        if (mStartButton != null)
        {
          mStartButton.Dispose();
          mStartButton = null;
        }
        if (mBackButton != null)
        {
          mBackButton.Dispose();
          mBackButton = null;
        }
        if (mForwardButton != null)
        {
          mForwardButton.Dispose();
          mForwardButton = null;
        }
        if (mFinishButton != null)
        {
          mFinishButton.Dispose();
          mFinishButton = null;
        }
        if (mEndButton != null)
        {
          mEndButton.Dispose();
          mEndButton = null;
        }
        if (mTextButton != null)
        {
          mTextButton.Dispose();
          mTextButton = null;
        }
        if (mProgressBar != null)
        {
          mProgressBar.Dispose();
          mProgressBar = null;
        }
      }
    }
  }
}
