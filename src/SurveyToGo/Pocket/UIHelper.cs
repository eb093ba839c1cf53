/*
 * Builds and styles the WinForms controls that show survey questions and answers, and supplies the
 * small UI services they need. CreateControl picks a plain, HTML or advanced control class for
 * each answer. DoCreateControl then sets its text and layout limits, calls SetAnswerImage (which
 * resolves the picture through GetImage) and calls SetTextPropsPC for color and font.
 * InitRenderRadios runs that path for every answer of a question, and ReArrangeRadios stacks the
 * results vertically, so it must run after them. The other helpers HTML-encode text, add
 * before/after text, build other-specify text boxes, format validation messages and provide
 * owner-drawn list boxes and a table layout. Many methods catch and ignore exceptions, so a
 * failure leaves the control partly set up rather than stopping the screen.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Data;
using SurveyToGo.ControlLib.Pocket;
using SurveyToGo.Logic;
using static SurveyToGo.Logic.DimensionsLogic;
using System.Globalization;
using System.Drawing;
using SurveyToGo.UserLogic.Interfaces;
using SurveyToGo.ExecuteEngines;
using SurveyToGo.PCQuestionsGUI;
using System.Collections.Generic;
using SurveyToGo.ControlLib.TouchTextBox;

namespace SurveyToGo.Pocket
{
	public static class UIHelper
	{
        /// <summary>
        /// Maps the question's DateTimeFormat onto the picker. Only the time-only case uses a
        /// custom pattern and spin buttons. A value no case matches leaves the picker as it was.
        /// </summary>
        public static void SetCalendarFormat(DateTimePicker ioPicker, Question inQuestion)
        {
            switch (inQuestion.DateTimeFormat)
            {
                case eDateTimeFormat.OnlyDate:
                    ioPicker.Format = DateTimePickerFormat.Short;
                    break;
                case eDateTimeFormat.OnlyTime:
                    ioPicker.Format = DateTimePickerFormat.Custom;
                    // A time span is always shown on a 24-hour clock, whatever TimeFormat says, so
                    // a duration of 13:30 never appears with an AM/PM marker.
                    if (inQuestion.TreatAsTimeSpan)
                    {
                        ioPicker.CustomFormat = inQuestion.NoSeconds ? "HH:mm" : "HH:mm:ss";
                    }
                    else
                    {
                        switch (inQuestion.TimeFormat)
                        {
                            case eTimeFormat.LocaleDependent:
                                // Follows the current culture, so the result depends on the
                                // device. For en-US, ShortTimePattern is "h:mm tt".
                                ioPicker.CustomFormat = inQuestion.NoSeconds ? CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern : CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern;
                                break;
                            case eTimeFormat.Force24Hours:
                                ioPicker.CustomFormat = inQuestion.NoSeconds ? "HH:mm" : "HH:mm:ss";
                                break;
                            case eTimeFormat.Force12Hours:
                                // "hh" is the two-digit 12-hour field and "tt" is the AM/PM
                                // designator, so 13:05 shows as "01:05 PM".
                                ioPicker.CustomFormat = inQuestion.NoSeconds ? "hh:mm tt" : "hh:mm:ss tt";
                                break;
                        }
                    }
                    // Replaces the drop-down calendar with up/down buttons. This applies only in
                    // the time-only case.
                    ioPicker.ShowUpDown = true;
                    break;
                case eDateTimeFormat.DateAndTime:
                    ioPicker.Format = DateTimePickerFormat.Long;
                    break;

            }
        }

        /// <summary>
        /// Returns one list entry for each answer, in input order, so list index i always matches
        /// the i-th answer. A hidden answer gets a null entry and no control. An answer the
        /// provider marks as not selectable becomes a label. Every other answer becomes a radio
        /// button, except that the first selectable answer becomes a checkbox when
        /// ShouldShowSingleAsCheckbox is set. Each selectable control gets the shared click
        /// handler, and its Tag is set to answer.ID so the handler can tell which answer was
        /// clicked.
        /// </summary>
        public static List<HtmlRenderer.IControl> InitRenderRadios(PocketQuestion inQuestion, IEnumerable<Answer> inAnswers, List<int> inInvisibleAnswers, EventHandler inHandler, ForceParams inForceParams, int inMaxWidth)
        {
            List<HtmlRenderer.IControl> radios = new List<HtmlRenderer.IControl>();
            bool vis;
            bool isFirst = true;
            foreach (Answer answer in inAnswers)
            {
                // An answer is visible when its Index is not in the invisible list (IndexOf
                // returns -1). The lookup is a linear search for each answer.
                vis = (inInvisibleAnswers.IndexOf(answer.Index) == -1);
                HtmlRenderer.IControl item = null;
                if (vis)
                {
                    // Answers that cannot be selected become plain labels with no click handler,
                    // so they take up space in the list but cannot be chosen.
                    if (inQuestion.ExecutionProvider.NotSelectable(answer))
                    {
                        HtmlRenderer.ILabel l = null;
                        item = l = CreateControl<HtmlRenderer.ILabel>(inQuestion, answer, null, new Size(inMaxWidth, 0),(inQuestion).HtmlImageLoad, inForceParams);
                        l.Left = 5; // move over to line up with the radio buttons
                        l.Tag = answer.ID;
                        // In non-advanced mode a non-header label is pushed right by the radio
                        // glyph width, so its text starts where the radio buttons' text starts.
                        // Header labels stay at 5.
                        if (!inQuestion.LogicQuestion.EffectiveUseAdvancedRenderingMode && !answer.IsHeader)
                        {
                            // For example, a 13-pixel-wide radio glyph moves the label from Left 5
                            // to Left 18.
                            l.Left += GetGlyphSize(item.Control, false).Width;
                        }
                    }
                    else
                    {
                        HtmlRenderer.IButtonBase scaleItem = null;
                        // create radio button specific to this answer, not generic and shared
                        if (isFirst && inQuestion.ShouldShowSingleAsCheckbox)
                        {
                            HtmlRenderer.ICheckBox checkbox = CreateControl<HtmlRenderer.ICheckBox>(inQuestion, answer, null, new Size(inMaxWidth, 0), (inQuestion).HtmlImageLoad, inForceParams);
                            scaleItem = checkbox;
                            item = checkbox;
                        }
                        else
                        {
                            HtmlRenderer.IRadioButton radiobutton = CreateControl<HtmlRenderer.IRadioButton>(inQuestion, answer, null, new Size(inMaxWidth, 0), (inQuestion).HtmlImageLoad, inForceParams);
                            scaleItem = radiobutton;
                            item = radiobutton;
                        }
                        isFirst = false;
                        // The same handler instance is attached to every selectable control. The
                        // sender and its Tag are what tell the answers apart.
                        scaleItem.Click += inHandler.Invoke;
                        scaleItem.Visible = vis;
                        scaleItem.Left = 5;
                        scaleItem.TabStop = true;
                        scaleItem.Tag = answer.ID;
                    }
                    // Applies to any control created as an AdvancedLabel. Only the inner Label is
                    // hidden when the provider asks, so the control itself still holds its place
                    // in the list.
                    if (item is AdvancedLabel)//label check for hidden labels
                    {
                        if (inQuestion.ExecutionProvider.LabelHidden(answer))
                        {
                            ((AdvancedLabel)item).Label.Visible = false;
                        }
                    }
                }
                // Hidden answers add null here, which keeps the list aligned with inAnswers.
                // ReArrangeRadios skips these null entries.
                radios.Add(item);
            }
            return radios;
        }

        /// <summary>
        /// Stacks the non-null controls top to bottom. It starts 5 pixels below inCurrentY and
        /// leaves 5 + EffectiveAnswerSpace pixels between controls. It returns the last control's
        /// Bottom + 5, or inCurrentY unchanged when the list is null or holds only nulls. Example:
        /// inCurrentY 100, heights 20 and 30, answer space 2: the first control gets Top 105, the
        /// second gets Top 132, and the method returns 167.
        /// </summary>
        public static int ReArrangeRadios(PocketQuestion inQues, List<HtmlRenderer.IControl> inRadios, int inCurrentY)
        {
            int bottom = inCurrentY;
            if (inRadios != null)
            {
                bool isSingle = true;
                int yTab = bottom + 5;
                foreach (HtmlRenderer.IControl radio in inRadios)
                {
                    if (radio != null)
                    {
                        // Fixing the minimum and maximum width to the question's MaxWidth, with
                        // height 0 meaning unbounded, makes AutoSize grow only the height. Every
                        // control then wraps its text at the same width.
                        radio.MinimumSize = radio.MaximumSize = new Size(inQues.MaxWidth, 0);
                        radio.AutoSize = true;
                    }
                }
                // Called after the widths are fixed and before any Height is read below. The
                // positions computed next use the heights as they stand after this call.
                inQues.ForceParamsRows.HandleViews();
                int aAnswerSpace = inQues.EffectiveAnswerSpace;
                foreach (HtmlRenderer.IControl item in inRadios)
                {
                    if (item != null)
                    {
                        item.Top = yTab;
                        if (isSingle)
                        {
                            yTab += item.Height + 5 + aAnswerSpace;
                            // bottom is taken from the last control placed, so trailing null
                            // entries do not move it.
                            bottom = item.Bottom + 5; 
                        }
                    }
                }
            }
            return bottom;
        }

        /// <summary>
        /// Turns a button into something that looks like static text: a flat style with no border,
        /// and transparent colors for hover and press, so clicking shows no visual feedback.
        /// Turning off UseVisualStyleBackColor lets the control's own BackColor show.
        /// </summary>
        public static void SetButtonAsLabel(ButtonBase inButton)
        {
            inButton.FlatAppearance.BorderSize = 0;
            inButton.FlatStyle = FlatStyle.Flat;
            inButton.UseVisualStyleBackColor = false;
            inButton.FlatAppearance.MouseOverBackColor = Color.Transparent;
            inButton.FlatAppearance.MouseDownBackColor = Color.Transparent;
        }

        /// <summary>
        /// Puts a picture on a label. If the file can't be loaded, the embedded error image is used
        /// instead. A null or empty path leaves the label untouched, and any other exception,
        /// including a missing resource, is swallowed.
        /// </summary>
        public static void AttachImageToLabel(Label inLabel, string inImagePath)
        {
            try
            {
                if (!String.IsNullOrEmpty(inImagePath))
                {
                    Image img = null;
                    try
                    {
                        // Image.FromFile throws when the file is missing or not a valid image. The
                        // empty catch turns that into a null image, which triggers the fallback
                        // below.
                        img = Image.FromFile(inImagePath);
                    }
                    catch { }
                    if (img == null)
                        img = new Bitmap(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(@"SurveyToGo.Pocket.Graphics.Error_Image_BG.png"));

                    // A WrappingLabel gets the image assigned through a reference of its own type.
                    // Any other label uses Label.Image.
                    if (inLabel is WrappingLabel)
                    {
                        ((WrappingLabel)inLabel).Image = img;
                    }
                    else
                    {
                        inLabel.Image = img;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Finds an answer's picture from one of two sources. If the answer has an ImageId, that
        /// GUID is looked up in the survey attachments. If not, the STGAttachmentItem at the
        /// answer's Index is used. When a source applies but the file can't be loaded, the embedded
        /// error image is returned. The method returns null when neither source applies or the
        /// ImageId is the empty GUID. outImagePath is set only for a file that loaded successfully.
        /// outContentAlignment is set only by the item-array source and is 0 otherwise.
        /// </summary>
        private static Image GetImage(PocketQuestion inQuestion, IAnswer inAnswer, Attachments inAttachments, STGAttachmentItem[] inItems, out int outContentAlignment, out string outImagePath)
        {
            Image img = null;
            outContentAlignment = 0;
            outImagePath = null;
            // The item array counts only if it has an entry at the answer's Index. For example,
            // Index 3 needs a Length of at least 4.
            if ((!String.IsNullOrEmpty(inAnswer.ImageId) && (inAttachments != null)) || ((inItems != null) && (inItems.Length > inAnswer.Index)))
            {
                if (!String.IsNullOrEmpty(inAnswer.ImageId))
                {
                    // new Guid throws FormatException when the string is not a GUID. Nothing here
                    // catches it, so the exception reaches the caller; SetAnswerImage catches it.
                    Guid imageGuid = new Guid(inAnswer.ImageId);
                    // An empty GUID means no image at all, so it returns null rather than the
                    // error image.
                    if (imageGuid != Guid.Empty)
                    {
                        Attachment anAttachment = inAttachments.GetAttachment(imageGuid);
                        if (anAttachment != null)
                        {
                            AttachViewData aAttachData = AttachViewData.Create(inQuestion.Engine, anAttachment, anAttachment.Description, anAttachment.Name, true, false, false);
                            // Only attachments shown by the picture viewer are loaded. Any other
                            // attachment type ends up with the error image.
                            if (aAttachData.GetViewerType() == eViewerType.Picture)
                            {
                                string aImageFile = aAttachData.GetFileName();
                                if (!String.IsNullOrEmpty(aImageFile) && File.Exists(aImageFile))
                                {
                                    try { img = Image.FromFile(aImageFile); outImagePath = aImageFile; }
                                    catch { }
                                }
                            }
                        }
                        // The error image is used when the attachment is missing, is not a
                        // picture, has no file on disk, or fails to load.
                        if (img == null)
                        {
                            img = Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(@"SurveyToGo.Pocket.Graphics.Error_Image_BG.png"));
                        }
                    }
                }
                else
                {
                    // This branch does not check the viewer type. Any file that exists is passed
                    // to Image.FromFile, and if that fails the catch leads to the error image.
                    AttachViewData aAttachData = AttachViewData.Create(inQuestion.Engine, inQuestion, inItems[inAnswer.Index]);
                    if (aAttachData != null)
                    {
                        // The alignment is a packed integer. SetAnswerImage later splits it into
                        // text alignment, image alignment and text-image relation through the
                        // Logic.Utils getters.
                        outContentAlignment = inItems[inAnswer.Index].ContentAlignment;
                        string aImageFile = aAttachData.GetFileName();
                        if (!String.IsNullOrEmpty(aImageFile) && File.Exists(aImageFile))
                        {
                            try { img = Image.FromFile(aImageFile); outImagePath = aImageFile; }
                            catch { }
                        }
                    }
                    if (img == null)
                        img = Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(@"SurveyToGo.Pocket.Graphics.Error_Image_BG.png"));
                }
            }
            return img;
        }

        /// <summary>
        /// Uses the answer attachment list for Answer instances and the topic list for any other
        /// IAnswer. The alignment and path outputs are discarded.
        /// </summary>
        public static Image GetImage(PocketQuestion inQuestion, IAnswer inAnswer)
        {
            int imageAlign;
            string imagePath;
            return GetImage(inQuestion, inAnswer, inQuestion.LogicQuestion.Survey.Attachments, inAnswer is Answer ? inQuestion.AnswersAttachments : inQuestion.TopicsAttachments, out imageAlign, out imagePath);
        }

        /// <summary>
        /// Puts the answer's image and layout on the control. The packed integer textAlign starts
        /// as the attachment item's alignment, and each override that has a value replaces its own
        /// part through Logic.Utils. If an image was found and the packed value is still 0, it is
        /// taken from the question when the answer's ImageTextProps ask to inherit, or from the
        /// answer otherwise. The second try block always sets TextAlign, so text alignment is
        /// applied even when there is no image or the first block threw.
        /// </summary>
        public static void SetAnswerImage(PocketQuestion inQuestion, IAnswer inAnswer, HtmlRenderer.IControl inControl, Attachments inAttacments, ContentAlignment? inTextAlignOverride, ContentAlignment? inImageAlignOverride, TextImageRelation? inTextImageRelateOverride)
        {
            // Declared outside both try blocks so the second block sees whatever value the first
            // one reached before finishing or throwing.
            int textAlign = 0;
            try
            {
                string imagePath = null;
                Image img = GetImage(inQuestion, inAnswer, inQuestion.LogicQuestion.Survey.Attachments, inAnswer is Answer ? inQuestion.AnswersAttachments : inQuestion.TopicsAttachments, out textAlign, out imagePath);
                if (inTextAlignOverride.HasValue)
                {
                    textAlign = Logic.Utils.SetTextAlign(textAlign, (int)inTextAlignOverride.Value);
                }
                if (inImageAlignOverride.HasValue)
                {
                    textAlign = Logic.Utils.SetImageAlign(textAlign, (int)inImageAlignOverride.Value);
                }
                if (inTextImageRelateOverride.HasValue)
                {
                    textAlign = Logic.Utils.SetTextImageRelation(textAlign, (int)inTextImageRelateOverride.Value);
                }
                if (img != null)
                {
                    // A value of 0 means neither the attachment item nor any override supplied a
                    // layout.
                    if (textAlign == 0)
                    {
                        if ((inAnswer.Question != null) && (Logic.Utils.GetAnswerImageInheritProps(inAnswer.ImageTextProps)))
                        {
                            textAlign = inAnswer.Question.ImageTextProps;
                        }
                        else
                        {
                            textAlign = inAnswer.ImageTextProps;
                        }
                    }
                    inControl.Image = img;
                    // The path is null when the embedded error image is being shown, because
                    // GetImage sets the path only for a file it loaded.
                    inControl.ImagePath = imagePath;
                    inControl.ImageAlign = (ContentAlignment)Logic.Utils.GetImageAlign(textAlign);
                    inControl.TextAlign = (ContentAlignment)Logic.Utils.GetTextAlign(textAlign);
                    inControl.TextImageRelation = (HtmlRenderer.eTextImageRelation)Logic.Utils.GetTextImageRelation(textAlign);
                }
            }
            catch { }
            try
            {
                // Repeats the inheritance rule for the case with no image. When the first block
                // already resolved a nonzero value, this only assigns the same TextAlign again.
                if(textAlign == 0)
                {
                    if ((inAnswer.Question != null) && (Logic.Utils.GetAnswerImageInheritProps(inAnswer.ImageTextProps)))
                    {
                        textAlign = inAnswer.Question.ImageTextProps;
                    }
                    else
                    {
                        textAlign = inAnswer.ImageTextProps;
                    }
                }
                inControl.TextAlign = (ContentAlignment)Logic.Utils.GetTextAlign(textAlign);
            }
            catch { }
        }

        /// <summary>
        /// Returns the scaled answer font with the requested style. If the library has no default
        /// font, it falls back to the regular Tahoma 9 font and ignores all three style flags.
        /// </summary>
        public static Font GetAnswerFont(PocketQuestion inQuestion, bool inBold, bool inItalic, bool inUnderline)
        {
            FontLib lib = GetAnswerFontScaleLib(inQuestion.AnswersFontScale);
            if (lib.HasDefaultFont)
                return lib.GetDefaultFont(inBold, inItalic, inUnderline);
            else
                return lib.Tahoma9Regular;
        }

        /// <summary>
        /// Same rule as GetAnswerFont, using the topic font scale and topic font library.
        /// </summary>
        public static Font GetTopicFont(PocketQuestion inQuestion, bool inBold, bool inItalic, bool inUnderline)
        {
            FontLib lib = GetTopicFontScaleLib(inQuestion.TopicsFontScale);
            if (lib.HasDefaultFont)
                return lib.GetDefaultFont(inBold, inItalic, inUnderline);
            else
                return lib.Tahoma9Regular;
        }
        //Sets the Font on the Control to one of the available Sizes for PC
        public static void SetTextPropsPC(PCInstanceProp inProps, ExecuteQuestion inQuestion, Control inControl)
        {
            Color aColor = Color.Empty;
            if (inProps != null)
            {
                aColor = (Color)inProps.Colors.DefaultQuestionColor;
            }
            SetTextProps(aColor, inQuestion, inControl, false);
        }
        /// <summary>
        /// PDA mode has no default color and uses the fixed PDA question fonts instead of a scaled
        /// library.
        /// </summary>
        public static void SetTextPropsPDA(ExecuteQuestion inQuestion, Control inControl)
        {
            SetTextProps(Color.Empty, inQuestion, inControl, true);
        }
        /// <summary>
        /// Stops '&amp;' in survey text from being read as an access-key marker, so "A &amp; B"
        /// shows the ampersand instead of underlining the next character. Only the first matching
        /// control type is changed. Other types, and any exception, are ignored.
        /// </summary>
        private static void SetNoMnemonic(Control inControl)
        {
            try
            {
                if (inControl is ButtonBase)
                    ((ButtonBase)inControl).UseMnemonic = false;
                else if (inControl is Label)
                    ((Label)inControl).UseMnemonic = false;
                else if (inControl is AdvancedLabel)
                    ((AdvancedLabel)inControl).UseMnemonic = false;
            }
            catch { }
        }
        /// <summary>
        /// Maps the interface font-size enum onto FontLib's enum one to one. Any value not listed
        /// becomes Regular.
        /// </summary>
        private static FontLib.eFontSize ConvertInterfaceToFontLib(eFontSize inSize)
        {
            switch (inSize)
            {
                case eFontSize.XSmall:
                    return FontLib.eFontSize.XSmall;
                case eFontSize.Small:
                    return FontLib.eFontSize.Small;
                case eFontSize.Regular:
                    return FontLib.eFontSize.Regular;
                case eFontSize.Large:
                    return FontLib.eFontSize.Large;
                case eFontSize.Largest:
                    return FontLib.eFontSize.Largest;
                case eFontSize.XLarge:
                    return FontLib.eFontSize.XLarge;
                default:
                    return FontLib.eFontSize.Regular;
            }
        }
        /// <summary>
        /// A null scale selects the default PC question font library. A given scale selects the
        /// library for that size. The answer and topic variants below follow the same rule.
        /// </summary>
        public static FontLib GetQuestionFontScaleLib(eFontSize? inFontScale)
        {
            if (inFontScale != null)
            {
                return FontLib.GetPCQuestionFontLib(ConvertInterfaceToFontLib(inFontScale.Value));
            }
            return FontLib.PCQuestionFonts;
        }
        public static FontLib GetAnswerFontScaleLib(eFontSize? inFontScale)
        {
            if (inFontScale != null)
            {
                return FontLib.GetPCAnswerFontLib(ConvertInterfaceToFontLib(inFontScale.Value));
            }
            return FontLib.PCAnswerFonts;
        }
        public static FontLib GetTopicFontScaleLib(eFontSize? inFontScale)
        {
            if (inFontScale != null)
            {
                return FontLib.GetPCTopicFontLib(ConvertInterfaceToFontLib(inFontScale.Value));
            }
            return FontLib.PCTopicFonts;
        }
        /// <summary>
        /// Color priority is: the provider's DisplayColor when it is not -1, then inDefaultColor
        /// when it is not Color.Empty, then black. Dual-screen questions use the extended-screen
        /// font scale. If the library has a default font, the style flags go to it. Otherwise a
        /// fixed Tahoma 9.75 font is picked for the combined style. Every exception is swallowed,
        /// leaving the control as far as it got.
        /// </summary>
        private static void SetTextProps(Color inDefaultColor, ExecuteQuestion inQuestion, Control inControl, bool inISPDA)
        {
            try
            {
                FontLib lib = inISPDA ? FontLib.PDAQuestionFonts : GetQuestionFontScaleLib(inQuestion.IsDualScreen ? inQuestion.ExtendScreenFontScale : inQuestion.FontScale);
                Color aColor = System.Drawing.Color.Black;
                if (inQuestion.ExecutionProvider.DisplayColor != -1)
                {
                    // The int is read as packed ARGB. For example, -65536 (0xFFFF0000) is opaque
                    // red. A value whose alpha byte is 0 gives a fully transparent color.
                    aColor = Color.FromArgb(inQuestion.ExecutionProvider.DisplayColor);
                }
                else if (inDefaultColor != Color.Empty)
                {
                    aColor = inDefaultColor;
                }
                if (inControl != null)
                {
                    inControl.ForeColor = aColor;
                    if (lib.HasDefaultFont)
                    {
                        inControl.Font = lib.GetDefaultFont(inQuestion.ExecutionProvider.UseBold, inQuestion.ExecutionProvider.UseItalic, inQuestion.ExecutionProvider.UseUnderline);
                    }
                    else
                    {
                        // In this fallback, eQuestionFontStyle.Default maps to the bold font and
                        // Regular to the non-bold font, so question text with no style chosen is
                        // drawn bold.
                        switch (Question.GetQuestionFontStyle(inQuestion.ExecutionProvider.UseBold, inQuestion.ExecutionProvider.UseItalic, inQuestion.ExecutionProvider.UseUnderline))
                        {
                            case eQuestionFontStyle.BoldItalic:
                                inControl.Font = lib.Tahoma975BoldItalic;
                                break;
                            case eQuestionFontStyle.BoldItalicUnderline:
                                inControl.Font = lib.Tahoma975BoldItalicUnderline;
                                break;
                            case eQuestionFontStyle.BoldUnderline:
                                inControl.Font = lib.Tahoma975BoldUnderline;
                                break;
                            case eQuestionFontStyle.Default:
                                inControl.Font = lib.Tahoma975Bold;
                                break;
                            case eQuestionFontStyle.Italic:
                                inControl.Font = lib.Tahoma975Italic;
                                break;
                            case eQuestionFontStyle.ItalicUnderline:
                                inControl.Font = lib.Tahoma975ItalicUnderline;
                                break;
                            case eQuestionFontStyle.Regular:
                                inControl.Font = lib.Tahoma975Regular;
                                break;
                            case eQuestionFontStyle.Underline:
                                inControl.Font = lib.Tahoma975Underline;
                                break;
                        }
                    }
                    SetNoMnemonic(inControl);
                }
            }
            catch { }
        }
		/// <summary>
		/// Passes a null question. That works because, in PDA mode, the answer overload of
		/// SetTextProps never reads inQuestion.
		/// </summary>
		public static void SetTextPropsPDA(IAnswer inAnswer, Control inControl)
		{
            SetTextProps(Color.Empty, null, inAnswer, inControl, true);
		}
        /// <summary>
        /// Like the question version, but the fallback color is the PC default answer color.
        /// </summary>
        public static void SetTextPropsPC(PCInstanceProp inProps, ExecuteQuestion inQuestion, IAnswer inAnswer, Control inControl)
        {
            Color aColor = Color.Empty;
            if (inProps != null)
            {
                aColor = (Color)inProps.Colors.DefaultAnswerColor;
            }
            SetTextProps(aColor, inQuestion, inAnswer, inControl, false);
        }

        /// <summary>
        /// A topic is any IAnswer whose IsAnswer is false. Topics and answers use separate font
        /// libraries, each with its own scale and its own extended-screen scale for dual-screen
        /// questions. The color rule matches the question overload, but the color comes from the
        /// answer's provider.
        /// </summary>
        private static void SetTextProps(Color inDefaultColor, ExecuteQuestion inQuestion, IAnswer inAnswer, Control inControl, bool inISPDA)
        {
            try
            {
                bool isTopic = !inAnswer.IsAnswer;
                FontLib lib = inISPDA ? (isTopic ? FontLib.PDATopicFonts : FontLib.PDAAnswerFonts) : (isTopic ? GetTopicFontScaleLib(inQuestion.IsDualScreen ? inQuestion.ExtendScreenTopicsFontScale : inQuestion.TopicsFontScale) : GetAnswerFontScaleLib(inQuestion.IsDualScreen ? inQuestion.ExtendScreenAnswersFontScale : inQuestion.AnswersFontScale));
                Color aColor = System.Drawing.Color.Black;
                if (inAnswer.ExecutionProvider.DisplayColor != -1)
                {
                    aColor = Color.FromArgb(inAnswer.ExecutionProvider.DisplayColor);
                }
                else if (inDefaultColor != Color.Empty)
                {
                    aColor = inDefaultColor;
                }
                if (inControl != null)
                {
                    inControl.ForeColor = aColor;
                    if (lib.HasDefaultFont)
                    {
                        inControl.Font = lib.GetDefaultFont(inAnswer.ExecutionProvider.UseBold, inAnswer.ExecutionProvider.UseItalic, inAnswer.ExecutionProvider.UseUnderline);
                    }
                    else
                    {
                        // Packs the three flags into bits: bold is 4, italic is 2, underline is 1.
                        // For example, bold plus underline gives 5, which selects
                        // Tahoma9BoldUnderline. The eight cases cover every combination.
                        switch ((inAnswer.ExecutionProvider.UseBold ? 4 : 0) + (inAnswer.ExecutionProvider.UseItalic ? 2 : 0) + (inAnswer.ExecutionProvider.UseUnderline ? 1 : 0))
                        {
                            case 0:
                                inControl.Font = lib.Tahoma9Regular;
                                break;
                            case 1:
                                inControl.Font = lib.Tahoma9Underline;
                                break;
                            case 2:
                                inControl.Font = lib.Tahoma9Italic;
                                break;
                            case 3:
                                inControl.Font = lib.Tahoma9ItalicUnderline;
                                break;
                            case 4:
                                inControl.Font = lib.Tahoma9Bold;
                                break;
                            case 5:
                                inControl.Font = lib.Tahoma9BoldUnderline;
                                break;
                            case 6:
                                inControl.Font = lib.Tahoma9BoldItalic;
                                break;
                            case 7:
                                inControl.Font = lib.Tahoma9BoldItalicUnderline;
                                break;
                        }
                    }
                    SetNoMnemonic(inControl);
                }
            }
            catch { }
        }

        /// <summary>
        /// Instructions default to blue unless the question sets InstructionsColor. On PC they
        /// always use the instruction font library, with no font scaling. On PDA they share the PDA
        /// question fonts. The style fallback matches SetTextProps, with Default drawn bold.
        /// </summary>
        public static void SetInstructionTextProps(Question inQuestion, Control inControl, bool inISPDA)
        {
            try
            {
                FontLib lib = inISPDA ? FontLib.PDAQuestionFonts : FontLib.PCInstructionFonts;
                Color aColor = System.Drawing.Color.Blue;
                if (inQuestion.InstructionsColor != -1)
                {
                    aColor = Color.FromArgb(inQuestion.InstructionsColor);
                }
                if (inControl != null)
                {
                    inControl.ForeColor = aColor;
                    if (lib.HasDefaultFont)
                    {
                        inControl.Font = lib.GetDefaultFont(inQuestion.InstructionUseBold, inQuestion.InstructionUseItalic, inQuestion.InstructionUseUnderline);
                    }
                    else
                    {
                        switch (inQuestion.QuestionInstructionFontStyle)
                        {
                            case eQuestionFontStyle.BoldItalic:
                                inControl.Font = lib.Tahoma975BoldItalic;
                                break;
                            case eQuestionFontStyle.BoldItalicUnderline:
                                inControl.Font = lib.Tahoma975BoldItalicUnderline;
                                break;
                            case eQuestionFontStyle.BoldUnderline:
                                inControl.Font = lib.Tahoma975BoldUnderline;
                                break;
                            case eQuestionFontStyle.Default:
                                inControl.Font = lib.Tahoma975Bold;
                                break;
                            case eQuestionFontStyle.Italic:
                                inControl.Font = lib.Tahoma975Italic;
                                break;
                            case eQuestionFontStyle.ItalicUnderline:
                                inControl.Font = lib.Tahoma975ItalicUnderline;
                                break;
                            case eQuestionFontStyle.Regular:
                                inControl.Font = lib.Tahoma975Regular;
                                break;
                            case eQuestionFontStyle.Underline:
                                inControl.Font = lib.Tahoma975Underline;
                                break;
                        }
                    }
                    SetNoMnemonic(inControl);
                }
            }
            catch { }
        }

		/// <summary>
		/// Turns plain text into HTML. Tabs become three spaces, special characters are encoded,
		/// and line breaks become "&lt;/br&gt;". Encoding runs before the break tags are added so
		/// those tags are not escaped. CRLF is replaced before a lone LF so a Windows line break
		/// becomes one tag and does not leave a stray CR. For example, "a&lt;b\tc\r\nd" becomes
		/// "a&amp;lt;b   c&lt;/br&gt;d". Null or empty input is returned as is.
		/// </summary>
		public static string MyMakeHTML(string s)
		{
            string ret = s;
            if (!string.IsNullOrEmpty(s))
            {
                //just pull out TABs
                s = s.Replace("\t", @"   ");
                ret = UIHelper.MyHtmlEncode(s);
                ret = ret.Replace("\r\n", "</br>");
                ret = ret.Replace("\n", "</br>");
            }
            return ret;
		}


        /// <summary>
        /// Escapes &lt;, &gt;, " and &amp; as named entities, and characters 160 to 255 as decimal
        /// references; all other characters are copied. For example, "Tom &amp; Jerry" becomes "Tom
        /// &amp;amp; Jerry" and "é" (233) becomes "&amp;#233;". When nothing needs escaping, the
        /// same string instance is returned, and null returns null.
        /// </summary>
        public static string MyHtmlEncode(string s)
        {
            if (s == null) return null;

            int index = IndexOfHtmlEncodingChars(s, 0);
            if (index == -1) return s;

            // The capacity is only a starting size. The builder grows as entities are added.
            System.Text.StringBuilder output = new System.Text.StringBuilder(s.Length + 5);

            int n = s.Length;
            int startPos = 0;

            do
            {
                // Copies the run of ordinary characters between the previous escaped character and
                // this one in a single append.
                if (index > startPos)
                    output.Append(s, startPos, index - startPos);

                char ch = s[index];
                // Characters up to '>' are checked against the four named entities. Anything
                // higher can only be in the 160 to 255 range found by the scanner, and it is
                // written as a numeric reference.
                if (ch <= '>')
                {
                    switch (ch)
                    {
                        case '<':
                            output.Append("&lt;");
                            break;
                        case '>':
                            output.Append("&gt;");
                            break;
                        case '"':
                            output.Append("&quot;");
                            break;
                        case '&':
                            output.Append("&amp;");
                            break;
                        default:
                            output.Append(ch);
                            break;
                    }
                }
                else
                {
                    output.Append("&#");
                    // The invariant culture keeps the digits ASCII, so the entity reads the same
                    // under any culture.
                    output.Append(((int)ch).ToString(NumberFormatInfo.InvariantInfo));
                    output.Append(';');
                }

                // Moves past the escaped character. If that was the last character, the loop stops
                // with startPos equal to n, and the final append adds nothing.
                startPos = index + 1;
                if (startPos < n)
                    index = IndexOfHtmlEncodingChars(s, startPos);
                else
                    break;
            } while (index != -1);

            // Appends the plain text after the last escaped character.
            output.Append(s, startPos, n - startPos);
            return output.ToString();
        }

        /// <summary>
        /// Scans from startPos and returns the absolute index of the next character MyHtmlEncode
        /// must escape, or -1 if there is none. n counts the characters left, so s.Length - n is
        /// the current position. Example: with length 10, startPos 3 and a match two characters in,
        /// n is 5 and the result is 5. A startPos equal to the length returns -1 at once.
        /// </summary>
        private static int IndexOfHtmlEncodingChars(string s, int startPos)
        {
            int n = s.Length - startPos;
            int cnt = 0;

            while (n > 0)
            {
                char ch = s[startPos + cnt];
                if (ch <= '>')
                {
                    if (ch == '<' || ch == '>' || ch == '"' || ch == '&')
                        return s.Length - n;
                }
                else if (ch >= 160 && ch < 256)
                {
                    return s.Length - n;
                }
                cnt++;
                n--;
            }
            return -1;
        }

        /// <summary>
        /// Measures the unchecked checkbox or radio glyph with the visual-style renderers, using a
        /// Graphics taken from the control. The using block disposes that Graphics.
        /// </summary>
        public static Size GetGlyphSize(Control inControl, bool inCheckBox)
        {
            Size aSize = Size.Empty;
            using (Graphics aGraph = inControl.CreateGraphics())
            {
                if (inCheckBox)
                    aSize = CheckBoxRenderer.GetGlyphSize(aGraph, System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal);
                else
                    aSize = RadioButtonRenderer.GetGlyphSize(aGraph, System.Windows.Forms.VisualStyles.RadioButtonState.UncheckedNormal);
            }
            return aSize;
        }

        /// <summary>
        /// Shorthand with no ForceParams. The overloads end in the full version with HTML, images
        /// and extended screen all left at their defaults.
        /// </summary>
        public static T CreateControl<T>(ExecuteQuestion inQues, IAnswer inAnswer, AnchorStyles? inAnchor, Size? inMaximum, HtmlImageLoad inImageLoad) where T : HtmlRenderer.IControl
        {
            return UIHelper.CreateControl<T>(inQues, inAnswer, inAnchor, inMaximum, inImageLoad, null);
        }
        public static T CreateControl<T>(ExecuteQuestion inQues, IAnswer inAnswer, AnchorStyles? inAnchor, Size? inMaximum, HtmlImageLoad inImageLoad, ForceParams inForceParams) where T : HtmlRenderer.IControl
        {
            return CreateControl<T>(inQues, inAnswer, inAnchor, inMaximum, inImageLoad, inForceParams, false, false, false);
        }

        /// <summary>
        /// Chooses the concrete control for the interface T. Advanced rendering mode always gives
        /// an Advanced* control and passes the HTML choice in. Otherwise HTML gives an
        /// image-loading HTML control and plain text gives a Wrapping* control. Any other T throws.
        /// The new control is passed to Collector.Create, then DoCreateControl fills in its text,
        /// image, fonts and size.
        /// </summary>
        public static T CreateControl<T>(ExecuteQuestion inQues, IAnswer inAnswer, AnchorStyles? inAnchor, Size? inMaximum, HtmlImageLoad inImageLoad, ForceParams inForceParams, bool inDoNotUseHtml, bool inDoNotUseImage, bool inExtendScreen = false) where T : HtmlRenderer.IControl
        {
            HtmlRenderer.IControl c;
            // HTML is used unless the caller turns it off, and only when the question uses HTML
            // for this answer or highlight-border rendering is on.
            bool aHasHTML = !inDoNotUseHtml && (inQues.UseHTMLInAnswersAndTopics(inAnswer) || inQues.LogicQuestion.EffectiveRenderAsHighlightBorder);
            bool aAdvanced = inQues.LogicQuestion.EffectiveUseAdvancedRenderingMode;
            if (typeof(T) == typeof(HtmlRenderer.IRadioButton))
            {
                if (!aAdvanced)
                {
                    if (!aHasHTML)
                    {
                        c = new WrappingRadioButton();
                    }
                    else
                    {
                        c = new HtmlRadioButtonImageLoader(inImageLoad, inAnswer);
                    }
                }
                else
                {
                    c = new AdvancedRadio(inQues.LogicQuestion, aHasHTML, inImageLoad, inAnswer, inForceParams);
                }
                ((HtmlRenderer.IRadioButton)c).TextAlign = ContentAlignment.MiddleLeft;
            }
            else if (typeof(T) == typeof(HtmlRenderer.ICheckBox))
            {
                if (!aAdvanced)
                {
                    if (!aHasHTML)
                    {
                        c = new WrappingCheckBox();
                    }
                    else
                    {
                        c = new HtmlCheckBoxImageLoader(inImageLoad, inAnswer);
                    }
                }
                else
                {
                    c = new AdvancedCheckBox(inQues.LogicQuestion, aHasHTML, inImageLoad, inAnswer, inForceParams);
                }
                ((HtmlRenderer.ICheckBox)c).TextAlign = ContentAlignment.MiddleLeft;
            }
            else if (typeof(T) == typeof(HtmlRenderer.ILabel))
            {
                if (!aAdvanced)
                {
                    if (!aHasHTML)
                    {
                        // In plain mode a label is a WrappingButton. DoCreateControl flattens it
                        // with SetButtonAsLabel so it looks like text.
                        c = new WrappingButton();
                    }
                    else
                    {
                        c = new HtmlLabelImageLoader(inImageLoad, inAnswer);
                    }
                }
                else
                {
                    c = new AdvancedLabel(inQues.LogicQuestion, aHasHTML, inImageLoad, inAnswer, inForceParams);
                }
                ((HtmlRenderer.ILabel)c).TextAlign = ContentAlignment.MiddleLeft;
            }
            else
            {
                throw new Exception("could not create IControl for: " + typeof(T).Name);
            }
            ControlLib.Pocket.Collector.Create(c.Control);
            // The cast holds because each class created above implements the requested interface.
            // The fallback path in DoCreateControl also rebuilds the same kind of control.
            return (T)DoCreateControl(c, inQues, inAnswer, inAnchor, inMaximum, inForceParams, inDoNotUseImage, inExtendScreen);
        }

        /// <summary>
        /// Fills in a new control while its layout is suspended. It sets text, image, auto-size,
        /// location, anchor, maximum size, color and font. If ResumeLayout throws on an HTML
        /// control, the control is built again with HTML turned off and no image loader, and that
        /// replacement is returned instead. A failure on a non-HTML control is swallowed and the
        /// control is returned as is.
        /// </summary>
        private static HtmlRenderer.IControl DoCreateControl(HtmlRenderer.IControl inControl, ExecuteQuestion inQues, IAnswer inAnswer, AnchorStyles? inAnchor, Size? inMaximum, ForceParams inForceParams, bool inDoNotUseImage, bool inExtendScreen)
        {
            HtmlRenderer.IControl returnDT = inControl;
            returnDT.SuspendLayout();
            // This cast depends on CreateControl: in non-advanced mode a control without HTML is
            // one of the Wrapping* types, and those are ButtonBase controls.
            if (!inQues.LogicQuestion.EffectiveUseAdvancedRenderingMode && !inControl.SupportsHtml)
            {
                    ((ButtonBase)returnDT).UseMnemonic = false;
                    if (returnDT is WrappingButton) 
                    {
                        SetButtonAsLabel((ButtonBase)returnDT);
                    }
                    ((ButtonBase)returnDT).TextAlign = ContentAlignment.MiddleLeft;
            }
            if (inForceParams != null && returnDT is AdvancedLabel)
            {
                // Advanced labels are registered with ForceParams here. ReArrangeRadios later
                // calls ForceParamsRows.HandleViews, which works on those registered views.
                inForceParams.AddView((AdvancedLabel)returnDT);
            }
            if (inAnswer != null)
            {
                returnDT.Text = inQues.GetITextAsHtml(inAnswer);
                if (!inDoNotUseImage)
                {
                    // The cast requires inQues to be a PocketQuestion. Any other ExecuteQuestion
                    // throws InvalidCastException at this point, and nothing here catches it.
                    UIHelper.SetAnswerImage((PocketQuestion)inQues, inAnswer, returnDT, inQues.LogicQuestion.Survey.Attachments, null, null, null);
                }
            }
            returnDT.AutoSize = true;
            // Every control starts at the origin. Callers such as ReArrangeRadios set the real
            // position later.
            returnDT.Location = new Point(0, 0);
            if (inAnchor.HasValue && (inAnchor.HasValue))
            {
                returnDT.Anchor = inAnchor.Value;
            }
            if (inMaximum.HasValue && (inMaximum.HasValue))
            {
                returnDT.MaximumSize = inMaximum.Value;
            }
     
            if (inAnswer != null)
            {
                // PCProps may be null. In that case SetTextPropsPC passes Color.Empty and the
                // color falls back to black.
                SetTextPropsPC(((PocketQuestion)inQues).PocketSurvey.PCProps, inQues, inAnswer, returnDT.Control);
            }
            try
            {
                returnDT.ResumeLayout(false);
            }
            catch
            {
                if (returnDT.SupportsHtml)
                {
                    if (returnDT is HtmlRenderer.IRadioButton)
                    {
                        // The retry passes inDoNotUseHtml as true, so the rebuilt control is
                        // created with HTML off. It also sets inExtendScreen to false whatever the
                        // first call used.
                        returnDT = CreateControl<HtmlRenderer.IRadioButton>(inQues, inAnswer, inAnchor, inMaximum, null, inForceParams, true, inDoNotUseImage, false);
                    }
                    else if (returnDT is HtmlRenderer.ICheckBox)
                    {
                        returnDT = CreateControl<HtmlRenderer.ICheckBox>(inQues, inAnswer, inAnchor, inMaximum, null, inForceParams, true, inDoNotUseImage, false);
                    }
                    else
                    {
                        returnDT = CreateControl<HtmlRenderer.ILabel>(inQues, inAnswer, inAnchor, inMaximum, null, inForceParams, true, inDoNotUseImage, false);
                    }
                }
            }
            return returnDT;
        }

        /// <summary>
        /// In shared mode the result is true as soon as any answer of the question has before or
        /// after text that is not empty once formatted. Otherwise it checks the given answer, or
        /// the question itself when the answer is null.
        /// </summary>
        public static bool ShouldWrapBeforeAfter(PocketQuestion inQues, IAnswer inAnswer = null, bool inSharedAnswer = false)
        {
            bool aReturn = false;
            if (inSharedAnswer)
            {
                foreach (Answer answer in inQues.Answers)
                {
                    // The assignment inside the condition stores each answer's result, and the
                    // loop stops at the first true.
                    if (aReturn = WrapBeforeAfterHasText(inQues, answer))
                    {
                        break;
                    }
                }
            }
            else
            {
                aReturn = WrapBeforeAfterHasText(inQues, inAnswer);
            }
            return aReturn;
        }

        /// <summary>
        /// Returns the control unchanged unless there is before/after text. If there is, the
        /// control's inner Ctrl is wrapped in a BeforeAfterWrapper that uses the answer font, and
        /// its texts are filled in. In shared mode the texts come from inAnswer, or from the
        /// question when it is null, and not from whichever answer triggered the wrap.
        /// </summary>
        public static IBeforeAfterControl WrapBeforeAfter(IBeforeAfterControl inControl, PocketQuestion inQues, IAnswer inAnswer = null, bool inSharedAnswer = false)
        {
            IBeforeAfterControl aReturn = inControl;
            if (ShouldWrapBeforeAfter(inQues, inAnswer, inSharedAnswer))
            {
                aReturn = new BeforeAfterWrapper(inControl.Ctrl);
                aReturn.Font = inQues.AnswerFont;
                WrapBeforeAfterUpdateText(aReturn, inQues, inAnswer);
            }
            return aReturn;
        }

        /// <summary>
        /// Texts are checked after Format, so raw text that formats to an empty string counts as no
        /// text.
        /// </summary>
        private static bool WrapBeforeAfterHasText(PocketQuestion inQues, IAnswer inAnswer)
        {
            string aBeforeText = null;
            string aAfterText = null;
            if (inAnswer != null)
            {
                aBeforeText = inAnswer.ExecutionProvider.BeforeText;
                aAfterText = inAnswer.ExecutionProvider.AfterText;
            }
            else
            {
                aBeforeText = inQues.ExecutionProvider.BeforeText;
                aAfterText = inQues.ExecutionProvider.AfterText;
            }
            if (!String.IsNullOrEmpty(aBeforeText))
            {
                aBeforeText = inQues.ExecutionProvider.Format(aBeforeText);
            }
            if (!String.IsNullOrEmpty(aAfterText))
            {
                aAfterText = inQues.ExecutionProvider.Format(aAfterText);
            }
            return (!String.IsNullOrEmpty(aAfterText) || (!String.IsNullOrEmpty(aBeforeText)));
        }

        /// <summary>
        /// Does nothing for controls that don't support before/after text. An empty source text
        /// clears the matching side rather than leaving the old text in place.
        /// </summary>
        public static void WrapBeforeAfterUpdateText(IBeforeAfterControl inControl, PocketQuestion inQues, IAnswer inAnswer = null)
        {
            if (inControl.SupportsBeforeAfter)
            {
                string beforeText;
                string afterText;
                if (inAnswer != null)
                {
                    beforeText = inAnswer.ExecutionProvider.BeforeText;
                    afterText = inAnswer.ExecutionProvider.AfterText;
                }
                else
                {
                    beforeText = inQues.ExecutionProvider.BeforeText;
                    afterText = inQues.ExecutionProvider.AfterText;
                }
                
                if (!String.IsNullOrEmpty(beforeText))
                {
                    inControl.BeforeText = inQues.ExecutionProvider.Format(beforeText);
                }
                else
                {
                    inControl.BeforeText = String.Empty;
                }
                if (!String.IsNullOrEmpty(afterText))
                {
                    inControl.AfterText = inQues.ExecutionProvider.Format(afterText);
                }
                else
                {
                    inControl.AfterText = String.Empty;
                }
            }
        }

        /// <summary>
        /// Event handler that widens a combo box's drop-down to fit its widest item. When there are
        /// more items than MaxDropDownItems, the vertical scroll bar width is added. It never makes
        /// the list narrower than its current DropDownWidth. Example: 10 items, MaxDropDownItems 8,
        /// a 17-pixel scroll bar and a widest text of 180 pixels give a width of 197.
        /// </summary>
        public static void ComboDropdown_MatchWidth(object sender, EventArgs e)
        {
            try
            {
                ComboBox aCombo = (ComboBox)sender;
                int aWidth = aCombo.DropDownWidth;
                int aScrollWidth = (aCombo.Items.Count > aCombo.MaxDropDownItems) ? SystemInformation.VerticalScrollBarWidth : 0;
                foreach (object item in aCombo.Items)
                {
                    int aItemWidth = TextRenderer.MeasureText(aCombo.GetItemText(item), aCombo.Font).Width + aScrollWidth;
                    if (aWidth < aItemWidth)
                    {
                        aWidth = aItemWidth;
                    }
                }
                aCombo.DropDownWidth = aWidth;
            }
            catch { }
        }

        /// <summary>
        /// An HTML label that sends its image requests to the given delegate. ExtraTag holds the
        /// answer so UIHelper_ImageLoad can find its attachments. With a null delegate, neither the
        /// handler nor ExtraTag is set.
        /// </summary>
        public class HtmlLabelImageLoader : HtmlRenderer.HtmlLabel
        {
            UIHelper.HtmlImageLoad mImageLoad;
            
            public HtmlLabelImageLoader(UIHelper.HtmlImageLoad inImageLoad, IAnswer inAnswer)
            {
                if (inImageLoad != null)
                {
                    this.mImageLoad = inImageLoad;
                    this.ExtraTag = inAnswer;
                    if (this.mImageLoad != null)
                    {
                        this.ImageLoad += new EventHandler<HtmlRenderer.Entities.HtmlImageLoadEventArgs>(this.mImageLoad.Invoke);
                    }
                }
            }

            /// <summary>
            /// Unsubscribes using a new delegate built from the same target and method. That works
            /// because delegate equality compares the target and the method, so the one added in
            /// the constructor is removed.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                base.Dispose(disposing);

                if (this.mImageLoad != null)
                {
                    this.ImageLoad -= new EventHandler<HtmlRenderer.Entities.HtmlImageLoadEventArgs>(this.mImageLoad.Invoke);
                }
            }
        }

        /// <summary>
        /// A list box that draws each answer's text in the answer's DisplayColor. In
        /// OwnerDrawVariable mode, MeasureItem sets each row to the font height.
        /// </summary>
        public class ColoredListBox : ListBox
        {
            public ColoredListBox()
            {
                DrawMode = DrawMode.OwnerDrawVariable;
                MeasureItem += new MeasureItemEventHandler(MyMeasureItem);
            }

            private void MyMeasureItem(object sender, MeasureItemEventArgs e)
            {
                e.ItemHeight = this.Font.Height;
            }

            protected override void OnDrawItem(DrawItemEventArgs e)
            {
                e.DrawBackground();
                Brush aColor = null;
                if (e.Index >= 0)
                {
                    Answer aAnswer = null;
                    // Only AutoCompleListItem, whose Tag holds the Answer, and AnswerItem carry an
                    // answer. Any other item is drawn in the normal ForeColor.
                    if (this.Items[e.Index] is AutoCompleListItem)
                    {
                        aAnswer = (Answer)((AutoCompleListItem)this.Items[e.Index]).Tag;
                    }
                    else if (this.Items[e.Index] is AnswerItem)
                    {
                        aAnswer = ((AnswerItem)this.Items[e.Index]).Answer;
                    }
                    if (aAnswer != null && aAnswer.ExecutionProvider.DisplayColor != -1)
                    {
                        aColor = BrushLib.ColorBrush(Color.FromArgb(aAnswer.ExecutionProvider.DisplayColor));
                    }
                    
                }
                if (aColor == null)
                {
                    // e.ForeColor already reflects the selection state, so an item without a color
                    // of its own still draws correctly when highlighted.
                    aColor = BrushLib.ColorBrush(e.ForeColor);
                }
                if (e.Index >= 0)
                {
                    // The row text is the item's ToString, drawn inside the row bounds.
                    e.Graphics.DrawString(this.Items[e.Index].ToString(), e.Font, aColor, e.Bounds, StringFormat.GenericDefault);
                }
                e.DrawFocusRectangle();
            }
        }

        /// <summary>
        /// Keeps the base class's checkbox and text drawing, and only swaps in the answer's
        /// DisplayColor as the fore color. This applies to AutoCompleListItem entries only.
        /// </summary>
        public class ColoredCheckedListBox : CheckedListBox
        {
            protected override void OnDrawItem(DrawItemEventArgs e)
            {
                Color aDrawColor;
                if (e.Index >= 0 && this.Items[e.Index] is AutoCompleListItem)
                {
                    Answer aAnswer = (Answer)((AutoCompleListItem)this.Items[e.Index]).Tag;
                    if (aAnswer.ExecutionProvider.DisplayColor != -1)
                    {
                        aDrawColor = Color.FromArgb(aAnswer.ExecutionProvider.DisplayColor);
                    }
                    else
                    {
                        aDrawColor = e.ForeColor;
                    }
                }
                else
                {
                    aDrawColor = e.ForeColor;
                }
                // DrawItemEventArgs has a read-only ForeColor, so a copy with the new color is
                // made and passed to the base drawing code.
                DrawItemEventArgs aMyArgs = new DrawItemEventArgs(e.Graphics, e.Font, e.Bounds, e.Index, e.State, aDrawColor, e.BackColor);
                base.OnDrawItem(aMyArgs);
            }
        }

        /// <summary>
        /// Has the same signature as the renderer's ImageLoad handler, so its Invoke can be
        /// subscribed directly to the ImageLoad events.
        /// </summary>
        public delegate void HtmlImageLoad(object sender, HtmlRenderer.Entities.HtmlImageLoadEventArgs e);
        
        /// <summary>
        /// The checkbox counterpart of HtmlLabelImageLoader. It subscribes and unsubscribes the
        /// image-load delegate the same way.
        /// </summary>
        private class HtmlCheckBoxImageLoader : HtmlRenderer.HtmlCheckBox
        {
            HtmlImageLoad mImageLoad;
            IAnswer mAnswer;

            public HtmlCheckBoxImageLoader(HtmlImageLoad inImageLoad, IAnswer inAnswer)
            {
                if (inImageLoad != null)
                {
                    this.mImageLoad = inImageLoad;
                    this.ExtraTag = inAnswer;
                    this.ImageLoad += new EventHandler<HtmlRenderer.Entities.HtmlImageLoadEventArgs>(this.mImageLoad.Invoke);
                }
            }

            protected override void Dispose(bool disposing)
            {
                base.Dispose(disposing);

                if (this.mImageLoad != null)
                {
                    this.ImageLoad -= new EventHandler<HtmlRenderer.Entities.HtmlImageLoadEventArgs>(this.mImageLoad.Invoke);
                }
            }
        }
        /// <summary>
        /// The radio-button counterpart. The parameterless constructor leaves it with no image
        /// loader and an empty ExtraTag.
        /// </summary>
        private class HtmlRadioButtonImageLoader : HtmlRenderer.HtmlRadioButton
        {
            HtmlImageLoad mImageLoad;
            
            public HtmlRadioButtonImageLoader()
            {
            }

            public HtmlRadioButtonImageLoader(HtmlImageLoad inImageLoad, IAnswer inAnswer) : base()
            {
                if (inImageLoad != null)
                {
                    this.mImageLoad = inImageLoad;
                    this.ExtraTag = inAnswer;
                    this.ImageLoad += new EventHandler<HtmlRenderer.Entities.HtmlImageLoadEventArgs>(this.mImageLoad.Invoke);
                }
            }

            protected override void Dispose(bool disposing)
            {
                base.Dispose(disposing);

                if (this.mImageLoad != null)
                {
                    this.ImageLoad -= new EventHandler<HtmlRenderer.Entities.HtmlImageLoadEventArgs>(this.mImageLoad.Invoke);
                }
            }
        }

        /// <summary>
        /// Builds the hidden text box where a respondent writes an "other" answer. Its type comes
        /// from the answer's other-specify setting, and a before/after-text-capable variant is used
        /// when that text exists. Normal text uses a plain box, Integer and Numeric use a numeric
        /// editor that honors the thousands-separator setting, and BigTextBox is a multiline touch
        /// box. All of them then get the same font, indent, margin and handler, and a height based
        /// on the answer font.
        /// </summary>
        public static SurveyToGo.ControlLib.Pocket.IBeforeAfterTextBox CreateOtherSpecTextBox(PocketQuestion inQuestion, IAnswer inAnswer, EventHandler inTextChanged)
        {
            IBeforeAfterTextBox aNewTextBox = null;
            bool aTouchEnabled = GenInfo.TouchEnabledTextBox;
            bool aBeforeAfterWrap = UIHelper.ShouldWrapBeforeAfter(inQuestion, inAnswer);

            eOtherSpecifyType aOtherType = inQuestion.LogicQuestion.EffectiveOtherSpecifyType(inAnswer);
            switch (aOtherType)
            {
                case eOtherSpecifyType.NormalTextBox:
                // Any type not listed is treated as a normal one-line text box.
                default:
                    {
                        Control aOtherSpec;
                        if (!aBeforeAfterWrap)
                        {
                            aOtherSpec = new SimpleTextBox(aTouchEnabled);
                        }
                        else
                        {
                            aOtherSpec = new SPNumEditWrapper(new TouchTextBox(aTouchEnabled), aTouchEnabled);
                        }
                        // The cast requires every control built above to implement
                        // IBeforeAfterTextBox.
                        aNewTextBox = (IBeforeAfterTextBox)Collector.Create(aOtherSpec);
                    }
                    break;
                case eOtherSpecifyType.Integer:
                case eOtherSpecifyType.Numeric:
                    {
                        Control aOtherSpec;
                        if (!aBeforeAfterWrap)
                        {
                            aOtherSpec = new SPNumEdit(aTouchEnabled);
                            ((SPNumEdit)aOtherSpec).AllowThousands = inQuestion.LogicQuestion.EffectiveShowNumericSeparators;
                        }
                        else
                        {
                            aOtherSpec = new SPNumEditWrapper(aTouchEnabled);
                            ((SPNumEditWrapper)aOtherSpec).AllowThousands = inQuestion.LogicQuestion.EffectiveShowNumericSeparators;
                        }
                        aNewTextBox = (IBeforeAfterTextBox)Collector.Create(aOtherSpec);
                    }
                    break;
                case eOtherSpecifyType.BigTextBox:
                    {
                        ControlLib.TouchTextBox.TouchTextBox aOtherSpec;
                        if (!aBeforeAfterWrap)
                        {
                            aOtherSpec = new ControlLib.TouchTextBox.TouchTextBox(aTouchEnabled);
                        }
                        else
                        {
                            aOtherSpec = new ControlLib.TouchTextBox.TouchTextBox(aTouchEnabled);
                        }
                        aNewTextBox = (IBeforeAfterTextBox)Collector.Create(aOtherSpec);
                    }
                    break;
            }
            aNewTextBox.Font = inQuestion.AnswerFont;
            aNewTextBox.Left = 5; // move over to line up with the radio buttons
            // The box starts hidden with empty text. It is meant to be shown later, when its
            // answer is picked.
            aNewTextBox.Visible = false; // hide initially
            aNewTextBox.Text = String.Empty;
            aNewTextBox.Margin = new Padding(0, 3, 0, 0);
            if (inTextChanged != null)
            {
                aNewTextBox.TextChanged += inTextChanged;
            }
            switch (aOtherType)
            {
                case eOtherSpecifyType.Integer:
                    ((IBeforeAfterNumeric)aNewTextBox).InputType = eSPNumEditType.Integer;
                    break;
                case eOtherSpecifyType.Numeric:
                    ((IBeforeAfterNumeric)aNewTextBox).InputType = eSPNumEditType.Numeric;
                    break;
                case eOtherSpecifyType.BigTextBox:
                    {
                        const int NUM_LINES = 4; // show 4 lines of text at once
                        aNewTextBox.Height = (int)(inQuestion.AnswerFont.GetHeight() * 1.1);
                        aNewTextBox.Multiline = true;
                        aNewTextBox.ShortcutsEnabled = true;
                        (aNewTextBox as TouchTextBox).ScrollBars = ScrollBars.Vertical;
                        aNewTextBox.WordWrap = true;
                        // Four lines of the answer font's height, with the height truncated first.
                        // For example, a height of 15.6 gives 15 × 4 = 60 pixels.
                        aNewTextBox.Height = ((int)inQuestion.AnswerFont.GetHeight()) * NUM_LINES;
                    }
                    break;
                default:
                    // One line with 10% spare, truncated. For example, a font height of 15.6 gives
                    // 17 pixels.
                    aNewTextBox.Height = (int)(inQuestion.AnswerFont.GetHeight() * 1.1);
                    break;
            }
            return aNewTextBox;
        }

        /// <summary>
        /// Passing no answer makes the message use the question's own range and precision values.
        /// </summary>
        public static string GetNumericErrorMessage(PocketQuestion inQuestion, eNumericError inError)
        {
            return GetNumericErrorMessage(inQuestion, inError, null);
        }
        /// <summary>
        /// Turns a numeric validation error into display text. None is reported the same way as
        /// NotInRange. Range, precision and scale messages go through GetErrorMessage as numeric
        /// errors, while the global-maximum messages include the question's GlobalMax. Any
        /// exception gives "Internal Error".
        /// </summary>
        public static string GetNumericErrorMessage(PocketQuestion inQuestion, eNumericError inError, IAnswer inAnswer)
        {
            string aReturn = String.Empty;
            try
            {
                switch (inError)
                {
                    case eNumericError.None:
                    case eNumericError.NotInRange:
                        aReturn = UIHelper.GetErrorMessage(inQuestion, inAnswer, eOtherSpecifyError.NotInRange, true);
                        break;
                    case eNumericError.Precision:
                        aReturn = UIHelper.GetErrorMessage(inQuestion, inAnswer, eOtherSpecifyError.Precision, true);
                        break;
                    case eNumericError.Scale:
                        aReturn = UIHelper.GetErrorMessage(inQuestion, inAnswer, eOtherSpecifyError.Scale, true);
                        break;
                    case eNumericError.GlobalMaxNotReached:
                        aReturn += EncapsulateErrorMessage(inQuestion, eUIPartsSubType.QuestionsErrMsgNotGlobalMax, PocketQuestion.eQuestionStrings.QuestionsErrMsgNotGlobalMax, inQuestion.LogicQuestion.GlobalMax);
                        break;
                    case eNumericError.GlobalMaxOver:
                        aReturn += EncapsulateErrorMessage(inQuestion, eUIPartsSubType.QuestionsErrMsgGlobalMax, PocketQuestion.eQuestionStrings.QuestionsErrMsgGlobalMax, inQuestion.LogicQuestion.GlobalMax);
                        break;
                }
            }
            catch
            {
                aReturn = "Internal Error";
            }
            return aReturn;
        }
        /// <summary>
        /// Starts the message with the answer's translated text and ": ", unless the answer has a
        /// HideText runtime property set to true. The rest depends on whether the answer's
        /// other-specify type is Numeric or Integer.
        /// </summary>
        public static string GetOtherSpecErrorMessage(PocketQuestion inQuestion, IAnswer inAnswer, eOtherSpecifyError inError)
        {
            string aMsg = String.Empty;
            if (!inAnswer.Properties.Contains(eDimProps_AnswerRuntime.HideText.ToString()) || !(bool)inAnswer.Properties[eDimProps_AnswerRuntime.HideText.ToString()])
            {
                aMsg = String.Format("{0}: ", inAnswer.TranslatedText);
            }
            eOtherSpecifyType aOtherType = inQuestion.LogicQuestion.EffectiveOtherSpecifyType(inAnswer);
            bool aNumeric = aOtherType == eOtherSpecifyType.Numeric || aOtherType == eOtherSpecifyType.Integer;
            aMsg += GetErrorMessage(inQuestion, inAnswer, inError, aNumeric);
            return aMsg;
        }

        /// <summary>
        /// Picks a message for each error kind. Numeric fields get value messages, and other fields
        /// get the free-text message ids. Range values come from the answer's other-specify
        /// settings when an answer is given, and from the question otherwise. An error kind not
        /// listed returns an empty string.
        /// </summary>
        private static string GetErrorMessage(PocketQuestion inQuestion, IAnswer inAnswer, eOtherSpecifyError inError, bool inIsNumeric)
        {
            string aMsg = String.Empty;
            switch (inError)
            {
                case eOtherSpecifyError.Empty:
                    aMsg += UIHelper.EncapsulateErrorMessage(inQuestion, eUIPartsSubType.QuestionsErrMsgOtherSpecEmpty, PocketQuestion.eQuestionStrings.QuestionsErrMsgOtherSpecEmpty);
                    break;
                case eOtherSpecifyError.NotInRange:
                    // The object[] is passed straight in as the params array, so {0} is the
                    // minimum and {1} is the maximum.
                    aMsg += UIHelper.EncapsulateErrorMessage(inQuestion, inIsNumeric ? eUIPartsSubType.QuestionsErrMsgValueBetween : eUIPartsSubType.QuestionFreeTextTooLongRange, inIsNumeric ? PocketQuestion.eQuestionStrings.QuestionsErrMsgValueBetween : PocketQuestion.eQuestionStrings.QuestionFreeTextTooLongRange, new object[] { inAnswer != null ? inAnswer.ExecutionProvider.OtherSpecRangeMin : inQuestion.ExecutionProvider.RangeMin, inAnswer != null ? inAnswer.ExecutionProvider.OtherSpecRangeMax : inQuestion.ExecutionProvider.RangeMax });
                    break;
                case eOtherSpecifyError.AboveRange:
                    aMsg += UIHelper.EncapsulateErrorMessage(inQuestion, inIsNumeric ? eUIPartsSubType.QuestionsErrMsgValueAbove : eUIPartsSubType.QuestionFreeTextTooLong, inIsNumeric ? PocketQuestion.eQuestionStrings.QuestionsErrMsgValueAbove : PocketQuestion.eQuestionStrings.QuestionFreeTextTooLong, new object[] { inAnswer != null ? inAnswer.ExecutionProvider.OtherSpecRangeMax : inQuestion.ExecutionProvider.RangeMax });
                    break;
                case eOtherSpecifyError.BelowRange:
                    aMsg += UIHelper.EncapsulateErrorMessage(inQuestion, inIsNumeric ? eUIPartsSubType.QuestionsErrMsgValueBelow : eUIPartsSubType.QuestionFreeTextTooShort, inIsNumeric ? PocketQuestion.eQuestionStrings.QuestionsErrMsgValueBelow : PocketQuestion.eQuestionStrings.QuestionFreeTextTooShort, new object[] { inAnswer != null ? inAnswer.ExecutionProvider.OtherSpecRangeMin : inQuestion.ExecutionProvider.RangeMin });
                    break;
                case eOtherSpecifyError.Precision:
                    aMsg += UIHelper.EncapsulateErrorMessage(inQuestion, eUIPartsSubType.QuestionsErrMsgTooManyDigits, PocketQuestion.eQuestionStrings.QuestionsErrMsgTooManyDigits, new object[] { inAnswer != null ? inAnswer.ExecutionProvider.OtherSpecNumericPrecision : inQuestion.ExecutionProvider.NumericPrecision });
                    break;
                case eOtherSpecifyError.Scale:
                    aMsg += UIHelper.EncapsulateErrorMessage(inQuestion, eUIPartsSubType.QuestionsErrMsgTooManyDecimalDigits, PocketQuestion.eQuestionStrings.QuestionsErrMsgTooManyDecimalDigits, new object[] { inAnswer != null ? inAnswer.ExecutionProvider.OtherSpecNumericScale : inQuestion.ExecutionProvider.NumericScale });
                    break;
            }
            return aMsg;
        }

        /// <summary>
        /// Formats the survey's own text for this message. If getting or formatting that text
        /// throws, for example because the placeholders don't match the arguments, the built-in
        /// resource string is used instead. A failure there is not caught here.
        /// </summary>
        private static string EncapsulateErrorMessage(PocketQuestion inQuestion, eUIPartsSubType inError, PocketQuestion.eQuestionStrings inErrorBackup, params object[] inParams)
        {
            try
            {
                return String.Format(UILogic.GetSurveyText(inQuestion.PocketSurvey, inError), inParams);
            }
            catch
            {
                return String.Format(Resources.ResMgr.GetString(inErrorBackup), inParams);
            }
        }

        /// <summary>
        /// Marks a value that is still the default in light green, and any other value in light
        /// blue.
        /// </summary>
        public static Color GetDefaultableColor(bool inIsDefault)
        {
            if (inIsDefault == false)
                return Color.LightBlue;
            return Color.LightGreen;
        }
        /// <summary>
        /// None is handled the same as NotInRange by GetNumericErrorMessage.
        /// </summary>
        public enum eNumericError
        {
            None,
            NotInRange,
            Precision,
            Scale,
            GlobalMaxOver,
            GlobalMaxNotReached
        }
        /// <summary>
        /// Parses an HTML color such as "#FF0000", "#F00" or a named color like "Red". A null,
        /// empty or unparsable string returns inDefault.
        /// </summary>
        public static Color TryGetColor(string inColor, Color inDefault)
        {
            Color aReturn = inDefault;
            try
            {
                if (!String.IsNullOrEmpty(inColor))
                    aReturn = System.Drawing.ColorTranslator.FromHtml(inColor);
            }
            catch (Exception)
            {
                aReturn = inDefault;
            }
            return aReturn;
        }

        public static void UIHelper_ImageLoad(ExecuteQuestion inQues, object inLoader, HtmlRenderer.Entities.HtmlImageLoadEventArgs e)
        {
            try
            {
                AttachViewData aAttachData = null;
                if (e.Src.StartsWith("dblstgatc://", StringComparison.InvariantCultureIgnoreCase))
                {
                    // A malformed GUID after the prefix throws, and the catch at the end of the
                    // method absorbs it.
                    Guid imageGuid = new Guid(e.Src.Substring("dblstgatc://".Length));
                    Attachment anAttachment = inQues.LogicQuestion.Survey.Attachments.GetAttachment(imageGuid);
                    if (anAttachment != null)
                    {
                        aAttachData = AttachViewData.Create(inQues.Engine, anAttachment, anAttachment.Description, anAttachment.Name, true, false, false);
                    }
                }
                else if (e.Src.StartsWith("dblstgatcph://", StringComparison.InvariantCultureIgnoreCase))
                {
                    HtmlRenderer.HtmlLabelBase aLabel = inLoader as HtmlRenderer.HtmlLabelBase;
                    // ExtraTag holds the answer only when one of the image-loader classes in this
                    // file was built with a non-null delegate.
                    if (aLabel != null && aLabel.ExtraTag != null && aLabel.ExtraTag is IAnswer)
                    {
                        IAnswer aAnswer = (IAnswer)aLabel.ExtraTag;
                        STGAttachmentItem[] aItems = aAnswer.IsAnswer ? ((PocketQuestion)inQues).HtmlAnswersAttachments : ((PocketQuestion)inQues).HtmlTopicsAttachments;
                        if (aItems != null && aAnswer.Index < aItems.Length)
                        {
                            aAttachData = AttachViewData.Create(inQues.Engine, inQues, aItems[aAnswer.Index]);
                        }
                    }
                }
                if (aAttachData != null && aAttachData.GetViewerType() == eViewerType.Picture)
                {
                    string aImageFile = aAttachData.GetFileName();
                    if (!String.IsNullOrEmpty(aImageFile) && File.Exists(aImageFile))
                    {
                        // Rectangle.Empty passes the whole image with no cropping.
                        e.Callback(Image.FromFile(aImageFile), Rectangle.Empty);
                        e.Handled = true;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// A TableLayoutPanel with double buffering turned on, to cut flicker while it redraws,
        /// plus helpers that limit cell widths.
        /// </summary>
        public class DBTableLayout : TableLayoutPanel
        {
            public DBTableLayout()
                : base()
            {
                this.DoubleBuffered = true;
            }

            public int[] GetColumnWidths()
            {
                return base.GetColumnWidths();
            }

            /// <summary>
            /// Returns the narrowest column width, skipping column 0, capped by MaximumSize.Width
            /// when that is set, minus the default horizontal margin. Example: widths [200, 120,
            /// 90, 150], no maximum and a margin of 6 give 84. With a single column the result is
            /// the cap minus the margin, or Int32.MaxValue minus the margin when there is no
            /// maximum.
            /// </summary>
            public int GetOptimalColumnWidth()
            {
                int[] arr = GetColumnWidths();
                int minSize = (this.MaximumSize.Width > 0) ? this.MaximumSize.Width : Int32.MaxValue;
                for (int i = 1; i < arr.Length; ++i)
                {
                    minSize = Math.Min(minSize, arr[i]);
                }

                return (minSize - this.DefaultMargin.Horizontal);
            }

            /// <summary>
            /// Runs only for HTML or advanced-mode questions. It limits the width of each child
            /// control that has text so the text wraps inside its cell. Absolute columns use the
            /// style's width, AutoSize columns use the current width, and Percent columns all share
            /// the narrowest width so equal columns wrap the same way. Table-rendered questions are
            /// the exception for the first column, and for the last column in two-statement tables;
            /// those cells keep their own width.
            /// </summary>
            public void ReArrangeTable(ExecuteQuestion inQuestion)
            {
                if (inQuestion.UseHTMLInAnswersAndTopics(null) || inQuestion.LogicQuestion.EffectiveUseAdvancedRenderingMode)
                {
                    this.SuspendLayout();
                    int[] arr = GetColumnWidths();
                    int minSize = GetOptimalColumnWidth();
                    // Table rendering applies only to American and multi-select question types
                    // that have RenderAsTable set.
                    bool aRenderAsTable = (inQuestion.QuestionType == eQuestionType.eqtAmerican || inQuestion.QuestionType == eQuestionType.eqtMultiSelect) && inQuestion.LogicQuestion.RenderAsTable;

                    foreach (Control c in this.Controls)
                    {
                        if (c is HtmlRenderer.IControl && !string.IsNullOrEmpty(c.Text))
                        {
                            int col = GetColumn(c);
                            switch (ColumnStyles[col].SizeType)
                            {
                                case SizeType.Absolute: // if absolute size specified use the absolute size
                                    {
                                        ((HtmlRenderer.IControl)c).MaximumSize = new Size((int)ColumnStyles[col].Width - this.DefaultMargin.Horizontal, 0);
                                        break;
                                    }
                                case SizeType.AutoSize:
                                    {
                                        ((HtmlRenderer.IControl)c).MaximumSize = new Size(arr[col] - this.DefaultMargin.Horizontal, 0);
                                        break;
                                    }
                                case SizeType.Percent:// if percentage then use the minimum size of the percent (maitaining the proper proportions)
                                    {
                                        if(aRenderAsTable)
                                        {
                                            if (col == 0 || (inQuestion.LogicQuestion.RenderAsTwoStatementsTable && col == arr.Length - 1))
                                            {
                                                ((HtmlRenderer.IControl)c).MaximumSize = new Size(arr[col] - this.DefaultMargin.Horizontal, 0);
                                                // continue moves on to the next control, so these
                                                // cells skip the per-control suspend and resume
                                                // below.
                                                continue;
                                            }
                                        }
                                        ((HtmlRenderer.IControl)c).SuspendLayout();
                                        ((HtmlRenderer.IControl)c).MaximumSize = new Size(minSize, 0);
                                        ((HtmlRenderer.IControl)c).ResumeLayout(true);
                                        break;
                                    }
                            }
                        }
                    }
                    // Resuming with true makes the table lay out again at once with the new cell
                    // widths.
                    this.ResumeLayout(true);
                }
            }
        }
	}
}
