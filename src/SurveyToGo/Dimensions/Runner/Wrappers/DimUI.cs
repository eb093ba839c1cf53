using System;
using SurveyToGo.UserLogic;
using SurveyToGo.ExecuteEngines;
using SurveyToGo.UserLogic.Interfaces;

namespace SurveyToGo.Dimensions.Runner.Wrappers
{
    /// <summary>
    /// Script-facing access to banner layout, screen metrics and per-question font scaling. Only
    /// the banner settings take part in save and restore.
    /// </summary>
    public class DimUI : DimWrapper
    {
        public DimUI(DimScriptRunner inRunner) : base(inRunner) { }

        public void SetTopBannerImageFillWidth(bool inValue)
        {
            Runner.Engine.HeaderAttachmentFillWidth = inValue;
        }

        public void SetTopBannerImagePercentage(int inSize)
        {
            Runner.Engine.HeaderAttachmentPercentage = inSize;
        }

        /// <summary>
        /// A non-empty value is formatted by the script runner first and must then parse as a Guid,
        /// or the Guid constructor throws. Null or empty clears the banner.
        /// </summary>
        public void SetTopBannerImage(string inText)
        {
            if (!string.IsNullOrEmpty(inText))
            {
                Runner.Engine.HeaderAttachment = new Guid(DimUtils.Format(Runner, null, inText));
            }
            else
            {
                Runner.Engine.HeaderAttachment = Guid.Empty;
            }
        }

        /// <summary>
        /// Returns the number of screens attached to the tablet
        /// </summary>
        public int ScreenCount
        {
            get { return Runner.Engine.GetDeviceMgr().ScreenCount; }
        }

        /// <summary>
        /// Returns the physical screen width of the first screen
        /// </summary>
        public int ScreenWidth
        {
            get { return Runner.Engine.GetDeviceMgr().ScreenWidth; }
        }

        /// <summary>
        /// Returns the physical screen height of the first screen
        /// </summary>
        public int ScreenHeight
        {
            get { return Runner.Engine.GetDeviceMgr().ScreenHeight; }
        }

        /// <summary>
        /// Returns the current rotation of the first screen
        /// </summary>
        public int ScreenRotation
        {
            get { return Runner.Engine.GetDeviceMgr().ScreenRotation; }
        }

        /// <summary>
        /// Returns the physical width of a screen in pixels.
        /// Valid index values are:     value   pixels
        ///                             -1      pixels of the primary screen 
        ///                             >= 0    pixels of the indexed screen (zero based index)
        /// </summary>
        /// <param name="inScreen">The monitor to report</param>
        public int GetScreenWidth(int inScreen)
        {
            return Runner.Engine.GetDeviceMgr().GetScreenWidth(inScreen);
        }

        /// <summary>
        /// Returns the physical height of a screen in pixels.
        /// Valid index values are:     value   pixels
        ///                             -1      pixels of the primary screen 
        ///                             >= 0    pixels of the indexed screen (zero based index)
        /// </summary>
        /// <param name="inScreen">The monitor to report</param>
        public int GetScreenHeight(int inScreen)
        {
            return Runner.Engine.GetDeviceMgr().GetScreenHeight(inScreen);
        }

        /// <summary>
        /// Returns the physical orientation of a screen in degrees between 0 and 360
        /// Valid index values are:     value   screen
        ///                             -1      the primary screen 
        ///                             >= 0    the indexed screen (zero based index)
        /// </summary>
        /// <param name="inScreen">The monitor to report</param>
        public int GetScreenRotation(int inScreen)
        {
            return Runner.Engine.GetDeviceMgr().GetScreenRotation(inScreen);
        }

        /// <summary>
        /// A function that sends a request to the device to take a screenshot.
        /// </summary>
        public void TakeScreenshot()
        {
            Runner.Engine.GetDeviceMgr().TakeScreenshot();
        }

        /// <summary>
        /// Returns if the indexed screen is the primary screen
        /// Valid index values are:     value   screen
        ///                             -1      the primary screen 
        ///                             >= 0    the indexed screen (zero based index)
        /// </summary>
        /// <param name="inScreen">The monitor to report</param>
        public bool GetScreenPrimary(int inScreen)
        {
            return Runner.Engine.GetDeviceMgr().GetScreenPrimary(inScreen);
        }

        #region DimWrapper Members

        /// <summary>
        /// Unlike the base default, this wrapper is saved by its owner. ReuseInstance keeps one
        /// instance for the script.
        /// </summary>
        public override bool SaveByStranger
        {
            get { return false; }
        }

        /// <summary>
        /// Returning true makes the base constructor call Restore(null), which loads the defaults
        /// below into the engine.
        /// </summary>
        public override bool SupportsSaveable
        {
            get { return true; }
        }

        public override bool ReuseInstance
        {
            get { return true; }
        }

        #endregion

        /// <summary>
        /// The size name is parsed case-insensitively against eFontSize, and an unknown name
        /// throws. Questions without an ExecuteQuestion are left alone.
        /// </summary>
        public void SetQuestionFontScale(DimQuestion inQuestion, string inSize)
        {
            if (inQuestion.ExecuteQuestion != null)
            {
                inQuestion.ExecuteQuestion.FontScale = (eFontSize)Enum.Parse(typeof(eFontSize), inSize, true);
            }
        }

        /// <summary>
        /// The exact percent is stored and the nearest named size is set as well, so readers of
        /// either property agree.
        /// </summary>
        public void SetQuestionFontScalePercent(DimQuestion inQuestion, Int32 inPercent)
        {
            if (inQuestion.ExecuteQuestion != null)
            {
                inQuestion.ExecuteQuestion.FontScalePercent = inPercent;
                inQuestion.ExecuteQuestion.FontScale = ExecuteEngine.GetApproximateFontSize(inPercent);
            }
        }

        public void SetQuestionTopicFontScale(DimQuestion inQuestion, string inSize)
        {
            if (inQuestion.ExecuteQuestion != null)
            {
                inQuestion.ExecuteQuestion.TopicsFontScale = (eFontSize)Enum.Parse(typeof(eFontSize), inSize, true);
            }
        }

        public void SetQuestionTopicFontScalePercent(DimQuestion inQuestion, Int32 inPercent)
        {
            if (inQuestion.ExecuteQuestion != null)
            {
                inQuestion.ExecuteQuestion.TopicsFontScalePercent = inPercent;
                inQuestion.ExecuteQuestion.TopicsFontScale = ExecuteEngine.GetApproximateFontSize(inPercent);
            }
        }

        public void SetQuestionAnswerFontScale(DimQuestion inQuestion, string inSize)
        {
            if (inQuestion.ExecuteQuestion != null)
            {
                inQuestion.ExecuteQuestion.AnswersFontScale = (eFontSize)Enum.Parse(typeof(eFontSize), inSize, true);
            }
        }

        public void SetQuestionAnswerFontScalePercent(DimQuestion inQuestion, Int32 inPercent)
        {
            if (inQuestion.ExecuteQuestion != null)
            {
                inQuestion.ExecuteQuestion.AnswersFontScalePercent = inPercent;
                inQuestion.ExecuteQuestion.AnswersFontScale = ExecuteEngine.GetApproximateFontSize(inPercent);
            }
        }

        #region IDimSaveable Members

        /// <summary>
        /// Defaults must match those in Restore. A value equal to its default is saved as absent
        /// and comes back as that same default.
        /// </summary>
        public override DimSaveableData Save()
        {
            DimSaveableData Data = base.Save();
            Data.SaveWithDefault("HeaderAttachment", Runner.Engine.HeaderAttachment, Guid.Empty);
            Data.SaveWithDefault("HeaderAttachmentPercentage", Runner.Engine.HeaderAttachmentPercentage, 10);
            Data.SaveWithDefault("HeaderAttachmentFillWidth", Runner.Engine.HeaderAttachmentFillWidth, false);
            return Data;
        }

        /// <summary>
        /// GetSafe lets a null argument through, which is how the constructor resets the banner to
        /// no image, 10 percent and no fill width.
        /// </summary>
        public override void Restore(DimSaveableData inRestoreInformation)
        {
            base.Restore(inRestoreInformation);
            inRestoreInformation = DimSaveableData.GetSafe(inRestoreInformation);
            Runner.Engine.HeaderAttachment = inRestoreInformation.LoadWithDefault("HeaderAttachment", Guid.Empty);
            Runner.Engine.HeaderAttachmentPercentage = inRestoreInformation.LoadWithDefault("HeaderAttachmentPercentage", 10);
            Runner.Engine.HeaderAttachmentFillWidth = inRestoreInformation.LoadWithDefault("HeaderAttachmentFillWidth", false);
        }

        #endregion
    }
}
