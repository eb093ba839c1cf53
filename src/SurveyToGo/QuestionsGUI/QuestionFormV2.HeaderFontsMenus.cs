/*
 * Sets up the question form's chrome from survey and per-instance PC properties: the custom header
 * picture, the logo, the top banner heights, the window size and colours, and the fonts. It also
 * builds the child-survey, action, fast-switch and language drop-down menus and handles their
 * clicks. Font setup starts in HandlePCPropsFonts, which first disposes earlier fonts through
 * KillOldFonts and then applies a language custom font, a fixed size step, or serialized fonts.
 * CreateFontsInner pushes the resulting primary fonts into the FontLib defaults and shares the
 * same Font objects with mSecondarySettings. Menu handlers read ids back from each item's Tag.
 * Serial events raised off the UI thread are marshalled onto it before they update the footer.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Data.SqlServerCe;

using SurveyToGo.Logic;
using SurveyToGo.Pocket;
using SurveyToGo.Pocket.ExtraTools;
using SurveyToGo.ExecuteEngines;
using SurveyToGo.UserLogic.Interfaces;
using SurveyToGo.ControlLib.Pocket;
using static SurveyToGo.ControlLib.Pocket.FontLib;
using eFontSize = SurveyToGo.ControlLib.Pocket.FontLib.eFontSize;
using HtmlRenderer;
using SurveyToGo.Resources;
using SurveyToGo.Pocket.FormsV2;

namespace SurveyToGo.QuestionsGUI
{
	public partial class QuestionFormV2 : BaseForm, ISTGForm, IUIMgr, IExecutionProvider
	{
        /// <summary>
        /// Returns the first screen whose device name differs from the screen showing this form,
        /// but only while secondary settings exist and are enabled. Otherwise it returns null, as
        /// it also does with a single monitor. Example: the form is on A and AllScreens is {A, B,
        /// C}, so B is returned.
        /// </summary>
        private Screen GetSecondaryScreen()
        {
            Screen CurrScreen = Screen.FromControl(this);
            Screen Secondary = null;
            if (mSecondarySettings != null && mSecondarySettings.IsEnabled)
            {
                foreach (Screen scr in Screen.AllScreens)
                {
                    if (scr.DeviceName != CurrScreen.DeviceName)
                    {
                        Secondary = scr;
                        break;
                    }
                }
            }

            return Secondary;
        }

        private void HandleSecondaryScreen()
        {
            // Closes any existing popup first, so at most one secondary window is open at a time.
            if (mSecondaryWindow != null)
            {
                mSecondaryWindow.Close();
                mSecondaryWindow = null;
            }

            Panel outer = new Panel();
            // The extend-screen question panel is moved into a fresh outer panel whether or not a
            // secondary screen is found.
            panelQuestionsExtendScreen.Parent = outer;

            Screen s = GetSecondaryScreen();
            if (s != null)
            {
                // Setting Size, MinimumSize and MaximumSize to the same working-area size pins the
                // outer panel to that screen. AutoScroll then lets taller question content scroll
                // inside it.
                outer.Size = outer.MaximumSize = outer.MinimumSize = s.WorkingArea.Size;

                outer.AutoScroll = true;
                outer.AutoSize = false;
                mSecondaryWindow = new PopupWindow(outer);
            }
        }
        /// <summary>
        /// Compares the survey's header attachment, fill-width flag and height percentage with the
        /// values cached from the last call, and only redoes the parts that changed. Example: a
        /// header at 20% on a 1920x1080 working area gets height 20 * 1080 / 100 = 216.
        /// </summary>
        private void InitCustomHeader()
        {
            bool HideHeader = false;
            try
            {
                bool HeaderRealizedNow = false;
                // A changed attachment hides the header until its image is actually loaded. The
                // cached id is stored before loading, so a missing file keeps the header hidden on
                // later calls until the attachment id changes again.
                if (mLastHeaderAttachment != mPocketSurvey.HeaderAttachment)
                {
                    HideHeader = true;

                    mLastHeaderAttachment = mPocketSurvey.HeaderAttachment;
                    if (mLastHeaderAttachment != Guid.Empty)
                    {
                        string headerPath = AttachmentMgr.Manager.GetAttachment(mLastHeaderAttachment, mPocketSurvey.Survey);
                        if (!string.IsNullOrEmpty(headerPath) && System.IO.File.Exists(headerPath))
                        {
                            Image img = Bitmap.FromFile(headerPath);
                            // The image is aligned to the right for right-to-left surveys and to
                            // the left otherwise.
                            mCustomPictBox.Init(img, (mPocketSurvey.RTL ? HorizontalAlignment.Right : HorizontalAlignment.Left));
                            HeaderRealizedNow = true;
                            panelCustomHeader.Visible = true;

                            HideHeader = false;
                        }
                    }
                }

                if (mLastHeaderAttachmentFillWidth != mPocketSurvey.HeaderAttachmentFillWidth)
                {
                    mLastHeaderAttachmentFillWidth = mPocketSurvey.HeaderAttachmentFillWidth;
                    // StretchImage fills the full width and may distort the picture, while Zoom
                    // keeps the aspect ratio.
                    mCustomPictBox.SizeMode = (mLastHeaderAttachmentFillWidth ? PictureBoxSizeMode.StretchImage : PictureBoxSizeMode.Zoom);
                }

                // HeaderRealizedNow forces the height to be recomputed for a newly loaded image
                // even when the percentage is unchanged.
                if (mLastHeaderAttachmentPercentage != mPocketSurvey.HeaderAttachmentPercentage || HeaderRealizedNow)
                {
                    //change image height
                    mLastHeaderAttachmentPercentage = mPocketSurvey.HeaderAttachmentPercentage;
                    Screen scr = Screen.FromControl(this);
                    // The shorter side of the working area is used so the percentage gives a
                    // similar height in portrait and landscape.
                    int MinScreenSide = Math.Min(scr.WorkingArea.Height, scr.WorkingArea.Width);

                    mCustomPictBox.Height = (mLastHeaderAttachmentPercentage * MinScreenSide) / 100;
                    mCustomPictBox.FillImage();
                }
            }
            catch (Exception ex)
            {
                // Any failure while loading or sizing hides the header and collapses its height to
                // 0.
                HideHeader = true;
            }

            if (HideHeader)
            {
                panelCustomHeader.Visible = false;
                mCustomPictBox.Height = 0;
            }
        }

        /// <summary>
        /// Loads the logo, looking it up first by the PCLogo attachment type and then by its legacy
        /// name. A logo background is also looked up the same two ways. The logo panel is shown
        /// only when the logo file itself exists; the background image is optional and stays null
        /// when not found.
        /// </summary>
        private void InitImages()
		{
			bool NoLogo = true;
			try
			{
				int Indx;
                Indx = mPocketSurvey.Survey.Attachments.FindAttachment(Logic.eSurveyAttachmentType.PCLogo);	//First new location for this attachment type.
                if (Indx == -1)
                    Indx =mPocketSurvey.Survey.Attachments.FindAttachment("stgLogo");	//Try the old name, which is probably the only one the will match.

				if(Indx != -1)
				{
					Guid LogoID = mPocketSurvey.Survey.Attachments[Indx].AttachID;
					string path = AttachmentMgr.Manager.GetAttachment(LogoID, mPocketSurvey.Survey);
					if(path != string.Empty && File.Exists(path))
					{
						Image BGIm = System.Drawing.Image.FromFile(path);
						Image img = null;
						Indx = mPocketSurvey.Survey.Attachments.FindAttachment(Logic.eSurveyAttachmentType.LogoBG);   //First new location for this attachment type.
                        if (Indx == -1)
                            Indx = mPocketSurvey.Survey.Attachments.FindAttachment("stgLogoBG");    //Try the old name, which is probably the only one the will match.
						if(Indx != -1)
						{
							LogoID = mPocketSurvey.Survey.Attachments[Indx].AttachID;
							path = AttachmentMgr.Manager.GetAttachment(LogoID, mPocketSurvey.Survey);
							if (!string.IsNullOrEmpty(path) && File.Exists(path))
								img = System.Drawing.Image.FromFile(path);
						}

						// Init receives the background image (possibly null) as its first argument
						// and the logo as its second. The height is then fitted with
						// CalcLogoHeight.
						mPoweredPictBox.Init(img, BGIm, (mPocketSurvey.RTL ? HorizontalAlignment.Right : HorizontalAlignment.Left));
                        CalcLogoHeight();
						NoLogo = false;
					}
				}
			}catch(Exception ex){
                // The exception is swallowed, so NoLogo stays true and the logo panel is hidden.
                ex.ToString();
			}

			if(NoLogo) 
				mPoweredPictBox.Height = 0;

			panelLogo.Visible = !NoLogo;
		}


        /// <summary>
        /// Derives the logo height from its current width, keeping the aspect ratio of the
        /// background image or, failing that, of the inner image. The result is capped at 30% of
        /// the form height. Example: width 400 with an 800x200 image gives 100, and a form height
        /// of 300 caps it at 90. Nothing changes when the survey sets DoNotStretchLogo, and errors
        /// are ignored.
        /// </summary>
        private void CalcLogoHeight()
        {
            try
            {
                if (mPocketSurvey != null && mPoweredPictBox != null && !mPocketSurvey.Survey.DoNotStretchLogo)
                {
                    this.mPoweredPictBox.SizeMode = PictureBoxSizeMode.Zoom;

                    if (mPoweredPictBox.BackgroundImage != null && mPoweredPictBox.BackgroundImage.Width > 0 )
                    {
                        this.mPoweredPictBox.Height = (int)(mPoweredPictBox.Width * ((double)mPoweredPictBox.BackgroundImage.Height / mPoweredPictBox.BackgroundImage.Width));
                    }
                    else if (mPoweredPictBox.InnerImage != null && mPoweredPictBox.InnerImage.Width > 0)
                        this.mPoweredPictBox.Height = (int)(mPoweredPictBox.Width * ((double)mPoweredPictBox.InnerImage.Height / mPoweredPictBox.InnerImage.Width));

                    this.mPoweredPictBox.Height = (int)System.Math.Min(this.mPoweredPictBox.Height, this.Height * 0.3);
                }
            }
            catch { }
        }

		void CalcTopBannerHeights()
		{
            labelChapter.Font = TopBannerLabel.Font = PCGeneralFonts.Tahoma975Bold;
            // Heights scale the base 25 px by the general font factor; a factor of 1.5 gives 37.
            labelChapter.Height = (int)(25F * PCGeneralFonts.FontFactor);
            try
            {
                // The preferred path lets the banner label grow with its text while never going
                // below the scaled 25 px. If that throws, a fixed height is used instead.
                labelTopBanner.MinimumSize = new Size(0, (int)(25F * PCGeneralFonts.FontFactor));
                labelTopBanner.AutoSize = true;
            }
            catch
            {
                labelTopBanner.Height = (int)(25F * PCGeneralFonts.FontFactor);
            }
		}

        /// <summary>
        /// mInitPCProps is kept so that a later language switch can reapply fonts from the same
        /// properties.
        /// </summary>
        private void InitFromPCProps(PCInstanceProp inProps, PocketSurvey inSurvey)
        {
            mInitPCProps = inProps;
            HandlePCPropsFonts(inProps);

            // Question-size recording starts on and is turned off below when the window opens
            // maximized or when DoNotSaveQuestionFormSize is set.
            mRecordQuestionSize = true;
            NavigatorControl.SetTexts(ResMgr.GetString("NavigatorPosFormatFull"),
                ResMgr.GetString("NavigatorPosEnd"), ResMgr.IsResourceRTL, ResMgr.AppTitle, UILogic.GetSurveyText(mPocketSurvey, Logic.eUIPartsSubType.QuesNavSureGoToStart));

            if (inProps.GetPCPropsFlag(Logic.ePCInstancePropFlags.PCWindowIsFixedSize, inSurvey.Survey))
            {
                FormBorderStyle = eFormBorderStyle.Fixed;
                pHeader.MaximizeButton = false;
            }
            else
            {
                FormBorderStyle = eFormBorderStyle.Sizeable;
                pHeader.MaximizeButton = GenInfo.SupportMaximize;
            }

            // Stored client sizes are used only above 200 px wide and 300 px high. Example: a
            // stored width of 150 falls back to GetQuestionFormWidth.
            if (inProps.ClientWidth > 200)
                this.Width = inProps.ClientWidth;
            else
                this.Width = GetQuestionFormWidth();

            if (inProps.ClientHeight > 300)
                this.Height = inProps.ClientHeight;
            else
                this.Height = GetQuestionFormHeight();

            if (inProps.GetPCPropsFlag(Logic.ePCInstancePropFlags.PCClientMaximized, inSurvey.Survey))
            {
                WindowState = FormWindowState.Maximized;
                mRecordQuestionSize = false;
            }
            else
                WindowState = FormWindowState.Normal;

            mSizeWasSet = true;

            try
            {
                Color FormColor = mDefColor;
                // Both -1 and 0 keep the default colour. A raw 0 would otherwise become
                // Color.FromArgb(0), which is fully transparent black.
                if (inProps.BGColor != -1 && inProps.BGColor != 0)
                    FormColor = Color.FromArgb(inProps.BGColor);

                this.pBaseForm.BackColor = FormColor;
                this.navigator.BackColor = FormColor;
            }
            catch
            {
            }

            SetHeaderProps(mPocketSurvey, inProps);

            // Hiding the buttons also zeroes their height so the panel takes no layout space. When
            // shown, the panel is 54 px high.
            if (inProps.GetPCPropsFlag(ePCInstancePropFlags.HideButtons, inSurvey.Survey))
            {
                pMenuButtons.Visible = false;
                pMenuButtons.Height = 0;
            }
            else
            {
                pMenuButtons.Visible = true;
                pMenuButtons.Height = 54;
            }            

            // The navigator's colour scheme is loaded from the properties only when navigation
            // button colours are set in them; otherwise the default scheme is used.
            if (navigator != null && inProps.Colors.IsNavButtonColorsAreSet())
                navigator.LoadColorSceme(inProps);
            else navigator.SetDefaultScheme();

            // The footer stays visible if either the status panel or the virtual keyboard is still
            // wanted. The survey name follows only the status-panel flag, and the keyboard
            // additionally needs the global FinalShowKeyboard.
            FooterVisible = !inProps.GetPCPropsFlag(Logic.ePCInstancePropFlags.HideStatusPanel, inSurvey.Survey) || !inProps.GetPCPropsFlag(Logic.ePCInstancePropFlags.HideVirtualKeyboard, inSurvey.Survey);
            SurveyNameVisible = !inProps.GetPCPropsFlag(Logic.ePCInstancePropFlags.HideStatusPanel, inSurvey.Survey);
            ShowKeyboard = !inProps.GetPCPropsFlag(Logic.ePCInstancePropFlags.HideVirtualKeyboard, inSurvey.Survey) && GenInfo.FinalShowKeyboard;

            if (inProps.GetPCPropsFlag(ePCInstancePropFlags.DoNotSaveQuestionFormSize, inSurvey.Survey))
                mRecordQuestionSize = false;

            LoadKeyboardLayout(inProps);
        }

        /// <summary>
        /// Applies one of three font paths, always after disposing earlier fonts. A custom font for
        /// the current language wins and returns early. Otherwise a FontFactor other than -1
        /// selects a fixed size step with library default fonts. A FontFactor of -1 sets size 15
        /// and then builds fonts from the serialized strings in the properties.
        /// </summary>
        private void HandlePCPropsFonts(PCInstanceProp inProps)
        {
            KillOldFonts();

            SurveyLanguage lang = mPocketSurvey.Survey.CurrentLanguage;
            if (lang != null && lang.UseCustomFont)
            {
                CreateCustomFont(lang);
                return;
            }

            if (inProps.FontFactor != -1)
            {
                eFontSize fs = eFontSize.Regular;

                // 0 through 3 map to Regular, FontSize15, FontSize20 and XLarge; any other value
                // keeps Regular. Example: FontFactor 2 puts the general, question, answer and
                // topic fonts at FontSize20.
                switch (inProps.FontFactor)
                {
                    case 0: fs = eFontSize.Regular; break;
                    case 1: fs = eFontSize.FontSize15; break;
                    case 2: fs = eFontSize.FontSize20; break;
                    case 3: fs = eFontSize.XLarge; break;
                }

                // Clearing every default font first means no font left over from an earlier custom
                // or serialized setup survives into the size-step mode.
                PCGeneralFonts.SetDefaultFont(null, false);
                PCInstructionFonts.SetDefaultFont(null, false);
                ControlLib.Pocket.FontLib.SetDefaultQuestionFont(null, false);
                ControlLib.Pocket.FontLib.SetDefaultAnswerFont(null, false);
                ControlLib.Pocket.FontLib.SetDefaultTopicFont(null, false);

                PCGeneralFonts.SetFontSize(fs);
                PCQuestionFonts.SetFontSize(fs);
                PCAnswerFonts.SetFontSize(fs);
                PCTopicFonts.SetFontSize(fs);

            }
            else
            {
                PCAnswerFonts.SetFontSize(eFontSize.FontSize15);
                PCTopicFonts.SetFontSize(eFontSize.FontSize15);
                PCGeneralFonts.SetFontSize(eFontSize.FontSize15);
                PCQuestionFonts.SetFontSize(eFontSize.FontSize15);

                CreateFonts(inProps);
            }
        }

        /// <summary>
        /// Gets the font file from a survey attachment, with CustomFontData read as the attachment
        /// Guid, or from a local path fixed up by UILogic. When no existing file results, nothing
        /// further is set.
        /// </summary>
        private void CreateCustomFont(SurveyLanguage inLanguage)
        {
            string fontPath = null;
            if (inLanguage.CustomFontAttachment)
                fontPath = AttachmentMgr.Manager.GetAttachment(new Guid(inLanguage.CustomFontData), mPocketSurvey.Survey);
            else if (inLanguage.CustomFontPath)
                fontPath = UILogic.FixLocalPath(inLanguage.CustomFontData);

            if (!string.IsNullOrEmpty(fontPath) && File.Exists(fontPath))
            {
                mCustomFonts = new PrivateFontCollection();
                // Only the first family in the collection is used.
                mCustomFonts.AddFontFile(fontPath);

                // Registering the family with HtmlRender lets HTML-rendered question text use the
                // custom font as well.
                HtmlRender.AddFontFamily(mCustomFonts.Families[0]);

                // A single 15-point Font object is shared by the question, error, answer, topic
                // and instruction slots.
                mPrimarySettings.QuestionFont = new System.Drawing.Font(mCustomFonts.Families[0], 15, FontStyle.Regular);
                mPrimarySettings.ErrorFont = mPrimarySettings.AnswerFont = mPrimarySettings.TopicFont = mPrimarySettings.InstructionFont = mPrimarySettings.QuestionFont;

                CreateFontsInner();
            }
        }

        /// <summary>
        /// This is the root method which creates fonts as instructed from the program controll file directly
        /// </summary>
        /// <param name="inPCProps"></param>
        private void CreateFonts(PCInstanceProp inPCProps)
        {
            // Each non-empty serialized string replaces its font, and one serializer is reused for
            // all of them. Any exception is swallowed, which leaves the later fonts unset and
            // skips CreateFontsInner.
            try
            {
                FontSerializer ser = new FontSerializer();
                if (!System.String.IsNullOrEmpty(inPCProps.QuestionFont))
                {
                    ser.SetFromString(inPCProps.QuestionFont);
                    mPrimarySettings.QuestionFont = ser.ConvertToFont();
                }
                if (!System.String.IsNullOrEmpty(inPCProps.InstructionFont))
                {
                    ser.SetFromString(inPCProps.InstructionFont);
                    mPrimarySettings.InstructionFont = ser.ConvertToFont();
                }
                if (!System.String.IsNullOrEmpty(inPCProps.AnswerFont))
                {
                    ser.SetFromString(inPCProps.AnswerFont);
                    mPrimarySettings.AnswerFont = ser.ConvertToFont();
                }
                if (!System.String.IsNullOrEmpty(inPCProps.TopicFont))
                {
                    ser.SetFromString(inPCProps.TopicFont);
                    mPrimarySettings.TopicFont = ser.ConvertToFont();
                }

                CreateFontsInner();
            }
            catch
            {
            }

        }

        /// <summary>
        /// For each primary font that is set, recomputes that font library's size factor from the
        /// chosen size against the library's reference font. It then makes the font the library
        /// default and shares the same object with the secondary settings. A null font resets that
        /// library's default instead.
        /// </summary>
        private void CreateFontsInner()
        {
            if (mPrimarySettings.QuestionFont != null)
            {
                PCQuestionFonts.RecalcFontFactor(mPrimarySettings.QuestionFont.Size, PCQuestionFonts.Tahoma975Bold.Size);
                PCGeneralFonts.RecalcFontFactor(mPrimarySettings.QuestionFont.Size, PCGeneralFonts.Tahoma975Bold.Size, eFontSize.XLarge);
                ControlLib.Pocket.FontLib.SetDefaultQuestionFont(mPrimarySettings.QuestionFont, false);
                mSecondarySettings.QuestionFont = mPrimarySettings.QuestionFont;
            }
            else
            {
                ControlLib.Pocket.FontLib.SetDefaultQuestionFont(null, false);
                PCGeneralFonts.SetDefaultFont(null, false);
            }

            if (mPrimarySettings.InstructionFont != null)
            {
                PCInstructionFonts.RecalcFontFactor(mPrimarySettings.InstructionFont.Size, PCInstructionFonts.Tahoma975Bold.Size);
                PCInstructionFonts.SetDefaultFont(mPrimarySettings.InstructionFont, false);
                mSecondarySettings.InstructionFont = mPrimarySettings.InstructionFont;
            }
            else
            {
                PCInstructionFonts.SetDefaultFont(null, false);
            }

            bool doneAnswer, doneTopic;
            doneAnswer = doneTopic = false;

            if (mPrimarySettings.AnswerFont != null)
            {
                PCAnswerFonts.RecalcFontFactor(mPrimarySettings.AnswerFont.Size, PCAnswerFonts.Tahoma9Regular.Size);
                ControlLib.Pocket.FontLib.SetDefaultAnswerFont(mPrimarySettings.AnswerFont, false);
                doneAnswer = true;
                mSecondarySettings.AnswerFont = mPrimarySettings.AnswerFont;
            }
            else
            {
                ControlLib.Pocket.FontLib.SetDefaultAnswerFont(null, false);
            }
            if (mPrimarySettings.TopicFont != null)
            {
                PCTopicFonts.RecalcFontFactor(mPrimarySettings.TopicFont.Size, PCTopicFonts.Tahoma9Regular.Size);
                ControlLib.Pocket.FontLib.SetDefaultTopicFont(mPrimarySettings.TopicFont, false);
                doneTopic = true;
                mSecondarySettings.TopicFont = mPrimarySettings.TopicFont;
            }
            else
            {
                ControlLib.Pocket.FontLib.SetDefaultTopicFont(null, false);
            }

            // When only one of the answer and topic fonts is given, the missing one's factor
            // follows the given one. Example: an answer font is set and the topic font is null, so
            // the topic factor is computed from the answer size.
            if (doneAnswer && !doneTopic)
                PCTopicFonts.RecalcFontFactor(mPrimarySettings.AnswerFont.Size, PCTopicFonts.Tahoma9Regular.Size);
            else if (!doneAnswer && doneTopic)
                PCAnswerFonts.RecalcFontFactor(mPrimarySettings.TopicFont.Size, PCAnswerFonts.Tahoma9Regular.Size);

            // The error font is copied as is, including null.
            mSecondarySettings.ErrorFont = mPrimarySettings.ErrorFont;
        }

        /// <summary>
        /// Destroy all previous fonts which could have been set from the program
        /// </summary>
        private void KillOldFonts()
        {
            // Primary and secondary settings can hold the same Font instance. The secondary
            // reference is cleared before disposal so it never keeps pointing at a disposed font;
            // fonts that are not shared are left alone. Errors are ignored.
            try
            {
                if (mCustomFonts != null)
                {
                    mCustomFonts.Dispose();
                    mCustomFonts = null;
                }
                if (mPrimarySettings.QuestionFont != null)
                {
                    if (mSecondarySettings != null && mSecondarySettings.QuestionFont == mPrimarySettings.QuestionFont)
                        mSecondarySettings.QuestionFont = null;
                    mPrimarySettings.QuestionFont.Dispose();
                    mPrimarySettings.QuestionFont = null;
                }
                if (mPrimarySettings.InstructionFont != null)
                {
                    if (mSecondarySettings != null && mSecondarySettings.InstructionFont == mPrimarySettings.InstructionFont)
                        mSecondarySettings.InstructionFont = null;
                    mPrimarySettings.InstructionFont.Dispose();
                    mPrimarySettings.InstructionFont = null;
                }
                if (mPrimarySettings.AnswerFont != null)
                {
                    if (mSecondarySettings != null && mSecondarySettings.AnswerFont == mPrimarySettings.AnswerFont)
                        mSecondarySettings.AnswerFont = null;
                    mPrimarySettings.AnswerFont.Dispose();
                    mPrimarySettings.AnswerFont = null;
                }
                if (mPrimarySettings.TopicFont != null)
                {
                    if (mSecondarySettings != null && mSecondarySettings.TopicFont == mPrimarySettings.TopicFont)
                        mSecondarySettings.TopicFont = null;
                    mPrimarySettings.TopicFont.Dispose();
                    mPrimarySettings.TopicFont = null;
                }
                if (mPrimarySettings.ErrorFont != null)
                {
                    if (mSecondarySettings != null && mSecondarySettings.ErrorFont == mPrimarySettings.ErrorFont)
                        mSecondarySettings.ErrorFont = null;
                    mPrimarySettings.ErrorFont.Dispose();
                    mPrimarySettings.ErrorFont = null;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Overridden with an empty body, so it does nothing for this form.
        /// </summary>
        public override void AutoLoadKeyboard()
        {
        }

        /// <summary>
        /// Mirrors the navigator and the three question and banner panels for right-to-left
        /// surveys, then repaints.
        /// </summary>
        private void SetSurveyRTL()
		{
			if(mPocketSurvey.RTL)
			{
				navigator.RightAligned = true;
				panelQuestions.RightToLeft = RightToLeft.Yes;
				panelQuestionsExtendScreen.RightToLeft = RightToLeft.Yes;
				panelTopBanners.RightToLeft = RightToLeft.Yes;
			}
			else
			{
				navigator.RightAligned = false;
				panelQuestions.RightToLeft = RightToLeft.No;
				panelQuestionsExtendScreen.RightToLeft = RightToLeft.No;
				panelTopBanners.RightToLeft = RightToLeft.No;
			}

			Refresh();
		}

		private void Instance_SerialEvent(object sender, SerialEventArgs e)
		{
			// Only non-reading events are handled; reading events are ignored.
			if(!e.Reading)
			{
				if (InvokeRequired)
				{
					// We're not in the UI thread, so we need to call Invoke
					Invoke(mInDele, new object[]{sender, e});
					return;
				}
				DoSerialEvent(sender, e);
			}
		}

		/// <summary>
		/// Maps serial open and close to the footer's online indicator and progress to its progress
		/// bar; other event types are ignored.
		/// </summary>
		private void DoSerialEvent(object sender, SerialEventArgs e)
		{
			switch(e.EventType) 
			{
				case eEventType.Open:
					pFooter.SetSerialOnlineStatus(true);
					break;
				case eEventType.Close:
					pFooter.SetSerialOnlineStatus(false);
					break;
				case eEventType.Progress:
					pFooter.SetProgress(e.Position);
					break;
			}
		}

		#region Child Surveys Buttons
		/// <summary>
		/// Enables the child-survey button only when the menu isn't hidden, at least one child
		/// survey exists, and not all of them are follow-ups. Only the add submenu is filled: one
		/// item per non-follow-up child, with its ChildSurveyID in Tag. Children that UILogic
		/// reports as unavailable are listed but disabled.
		/// </summary>
		private void BuildChildSurveysMenu()
		{
			btnChildSurveys.Enabled = false;

			menuAddChildSurvey.DropDownItems.Clear();
			menuEditChildSurvey.DropDownItems.Clear();

			if(!mPocketSurvey.Survey.HideChildSurveyMenu && mPocketSurvey.Survey.ChildSurveys.Count > 0 && !mPocketSurvey.Survey.ChildSurveys.IsAllFollowup)
			{
				btnChildSurveys.Enabled = true;
				string surveyText = UILogic.GetSurveyText(mPocketSurvey, Logic.eUIPartsSubType.QuestionFormAddChild);
				// Survey-specific texts replace the default captions only when they are non-blank.
				if(surveyText != null && surveyText.Trim() != string.Empty)
				{
					menuAddChildSurvey.Text = surveyText;
				}
				surveyText = UILogic.GetSurveyText(mPocketSurvey, Logic.eUIPartsSubType.QuestionFormEditChild);
				if(surveyText != null && surveyText.Trim() != string.Empty)
				{
					menuEditChildSurvey.Text = surveyText;
				}

				ToolStripItem menu;
                foreach (ChildSurvey childSurv in mPocketSurvey.Survey.ChildSurveys)
				{
					if(!childSurv.IsFollowup)
					{
						menu = menuAddChildSurvey.DropDownItems.Add(childSurv.ButtonText);
						menu.Tag = childSurv.ChildSurveyID;
						if(UILogic.Instance.SurveyAvailable(childSurv.ChildSurveyID))
						{
							menu.Click += new EventHandler(this.tsBtnChildSurveys_Click);
						}
						else
						{
							menu.Enabled = false;
						}
					}
				}
			}
		}

		#endregion Child Surveys Buttons

		#region Action Buttons
		/// <summary>
		/// Adds one item per custom action header, with the header ID in Tag for
		/// tsBtnActions_Click. The button stays disabled when there are no headers.
		/// </summary>
		private void BuildActionMenu()
		{
			btnActions.Enabled = false;

			menuActions.Items.Clear();

			CustomActionHeader[] headers = mPocketSurvey.CustomActionHeaders;
			if(headers != null && headers.Length > 0)
			{
				btnActions.Enabled = true;

				ToolStripItem menu;
				foreach(CustomActionHeader header in headers)
				{
					menu = menuActions.Items.Add(header.Name);
                    menu.Tag = header.ID;
                    menu.Click += new EventHandler(this.tsBtnActions_Click);
				}
			}
		}

		/// <summary>Fast switch allows the user to swith from and to different cases quickly, without going back to the case list view.. Building this allows usage of that feature </summary>
		private void BuildFastSwitchMenu()
		{
			// When fast switch is allowed, the first item uses Tag -1 to mean a new subject,
			// followed by one item per subject that is not completed.
			menuFastSwitch.Items.Clear();
			btnFastSwitch.Enabled = false;

			if (mPocketSurvey.Survey.AllowFastSwitch)
			{
				ToolStripMenuItem menu = new ToolStripMenuItem();
				string surveyText = UILogic.GetSurveyText(mPocketSurvey, eUIPartsSubType.QuestionFormFastSwitchAddNew);

				if( surveyText != null && surveyText.Trim() != String.Empty )
					menu.Text = surveyText;

				menu.Tag = -1;
				menu.Click += new EventHandler(this.menuFastSubject_Click);
				menuFastSwitch.Items.Add(menu);

				foreach (SubjectHeader header in mPocketSurvey.SubjectHeaders)
				{
					if (header.Completed)
						continue;
                        
                    menu = new ToolStripMenuItem();
					// Example text: 14:05:09 (Store 12). The device index is shown instead when
					// SubjectData is empty.
					menu.Text = String.Format("{0} ({1})", header.TimeStamp.ToString("HH:mm:ss"), 
						String.IsNullOrEmpty(header.SubjectData) ? header.GetSurveyDisplayDeviceIndex() : header.SubjectData);
			
					// The subject currently open is check-marked.
					if (header.ID == mPocketSurvey.CurrentSubject.ID)
						menu.Checked = true;

					menu.Tag = header.ID;
					menu.Click += new EventHandler(this.menuFastSubject_Click);
					menuFastSwitch.Items.Add(menu);
				}

                // The add-new item is always present at this point, so the count is at least 1 and
                // the button is enabled whenever fast switch is allowed.
                if (menuFastSwitch.Items.Count > 0)
                {
                    btnFastSwitch.Enabled = true;
                    surveyText = UILogic.GetSurveyText(mPocketSurvey, eUIPartsSubType.QuestionFormFastSwitch);

                    if (surveyText != null && surveyText.Trim() != String.Empty)
                        this.btnFastSwitch.Text = surveyText;
                }
			}
		}

		/// <summary>
		/// Clicking the current subject does nothing. A new subject (-1) or another subject stores
		/// its id and sets DialogResult to Retry, which closes a modal form. The caller then reads
		/// PendingSubjectToOpen.
		/// </summary>
		private void menuFastSubject_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem item = sender as ToolStripMenuItem;
			if (item != null)
			{
                int subjectid = (int)item.Tag;
                if (subjectid == -1 || subjectid != mPocketSurvey.CurrentSubject.ID)
				{
					mCloseForSwitch = true;
					mSubjectToOpen = subjectid;
					this.DialogResult = DialogResult.Retry;
				}
			}
		}

		public int PendingSubjectToOpen
		{
			get {return mSubjectToOpen;}
		}
		#endregion Action Buttons

		#region languages buttons
		/// <summary>
		/// Builds the menu only when there are two or more languages, with each item's LangID in
		/// Tag and the current language checked. If no language has id -1, a "(Default)" item with
		/// Tag -1 is put at the top. Example: ids 1 and 2 with current 2 give (Default), 1, 2
		/// (checked).
		/// </summary>
		private void BuildLanguagesMenu()
		{
			bool hasDefaultLanguage = false;
			menuLanguages.Items.Clear();
			
			if(mPocketSurvey.Survey.SurveyLanguages != null && mPocketSurvey.Survey.SurveyLanguages.Count > 1)
			{
				btnLanguages.Enabled = true;
				
				ToolStripMenuItem menu;
				foreach(SurveyLanguage lang in mPocketSurvey.Survey.SurveyLanguages)
				{
					menu = new ToolStripMenuItem();
					menu.Text = lang.Name;
					menu.Tag = lang.LangID;
					menu.CheckOnClick = true;

					if(lang.LangID == -1) hasDefaultLanguage = true;
					if(lang.LangID == mPocketSurvey.Survey.CurrentLanguageID) menu.Checked = true;

					menu.Click += new EventHandler(this.menuLanguage_Click);
					menuLanguages.Items.Add(menu);
				}

				if(!hasDefaultLanguage)
				{
					menu = new ToolStripMenuItem();
					menu.Text = "(Default)";
					menu.Tag = -1;
					menu.CheckOnClick = true;

					if(mPocketSurvey.Survey.CurrentLanguageID == -1) menu.Checked = true;

					menu.Click += new EventHandler(this.menuLanguage_Click);
					menuLanguages.Items.Insert(0, menu);
				}
			}
			else
				btnLanguages.Enabled = false;
		}

		/// <summary>
		/// CheckOnClick toggles Checked before Click fires, so a now-checked item means a newly
		/// chosen language. That language is applied, fonts are rebuilt because custom fonts are
		/// per language, and the extend screen follows when enabled. Clicking the already-checked
		/// item unchecks it, so it is re-checked and only the page is redrawn.
		/// </summary>
		private void menuLanguage_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem item = sender as ToolStripMenuItem;
			if(item != null)
			{
                if (item.Checked)
                {
                    int langid = (int)item.Tag;
                    mPocketSurvey.SetCurrentLanguage(langid);

                    HandlePCPropsFonts(mInitPCProps);

                    if (mSecondarySettings != null && mSecondarySettings.IsEnabled)
                        mPocketSurvey.SetExtendScreenCurrentLanguage(langid, false);
                }
                else
                    item.Checked = true;

				this.RenderCurrPage(-1);

				if(navigator != null)
					navigator.DoUpadateState();
			}
		}

		/// <summary>
		/// Checks only the item whose Tag equals the given id and unchecks the rest. This relies on
		/// every item being a ToolStripMenuItem with an int Tag.
		/// </summary>
		private void ResetLanguageChecks(int inCurrLangID)
		{
			int LangID;
			foreach(ToolStripMenuItem menu in menuLanguages.Items)
			{
				LangID = (int) menu.Tag;
				menu.Checked = (LangID == inCurrLangID);
			}
		}
		#endregion

		#region Buttons Events

		/// <summary>
		/// Items whose Tag isn't an int are ignored. The call is logged as a custom action, with
		/// log failures ignored, then sent to the emulator. Only after that does the action run.
		/// Example message: Performing Action: ID[7], User Initiated: [true].
		/// </summary>
		private void tsBtnActions_Click(object sender, EventArgs e)
		{
			ToolStripItem item = sender as ToolStripItem;
			if (item != null)
			{
                int actionID;
                if (item.Tag is int)
                {
                    actionID = (int)item.Tag;
                    string message = string.Format("Performing Action: ID[{0}], User Initiated: [true]", actionID);
                    try
                    {
                        SubjectLogManager.AddLog(eSubjectLogAction.CustomActionCalled, mPocketSurvey, mPocketSurvey.CurrentSubject, message);
                    }
                    catch { }

                    mPocketSurvey.DoEmulatorMessage(message);
                    mPocketSurvey.DoAction(actionID);
                }
			}
		}
		#endregion Buttons Events

		#region UIButtons

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			if (GenInfo.AutoSave)
			{
				try
				{
					// AutoSaveInterval is in minutes with a floor of 1; 10 gives 600000 ms. If
					// setting it throws, for example when the product overflows to a value the
					// timer rejects, the five-minute default is used.
					timerAutoSave.Interval = Math.Max(GenInfo.AutoSaveInterval, 1)*1000*60;	//Hardcoded for minuts
				}
				catch
				{
					timerAutoSave.Interval = 300000;	//5 Minutes
				}
				timerAutoSave.Enabled = true;
			}
			else
			{
				timerAutoSave.Enabled = false;
			}

            mTimerLoad.Enabled = true;

			// The initial window state is recorded, and the survey is told the form has loaded
			// when one is attached.
			mFormState = WindowState;
			if (mPocketSurvey != null)
			{
				mPocketSurvey.SendLoadForm();
			}
		}

		#endregion UIButtons
	}
}
