using System;

namespace SurveyToGo.Logic
{
    /// <summary>
    /// The names of the properties a survey imported from a Dimensions script keeps on its
    /// questions, answers and chapters (the enum member name is the property key), and the kind of
    /// recording a restarted interview has to start again.
    /// </summary>
    public static class DimensionsLogic
    {
        #region Property names

        /// <summary>
        /// Question properties read while the script runs.
        /// </summary>
        public enum eDimProps_QuestionRuntime
        {
            AfterText,
            AfterTextDiv,
            BackPicture,
            BeforeText,
            BeforeTextDiv,
            ClearInvisibleValues,
            Exclusive,
            ForcedCheckboxAlignment,
            FrontPicture,
            FrontVideoRecord,
            GridShowHeader,
            OnAnswered,
            PositionTopicsOnImage,
            PositionTopicsOnImageTargets,
            PositionTopicsOnImageXml,
            PostAskPageRefresh,
            SilentRecord,
            Target,
            TargetSpecifyValue,
            TwoStatementsDelimiter,
            VideoRecord
        }

        /// <summary>
        /// Answer (category) properties read while the script runs.
        /// </summary>
        public enum eDimProps_AnswerRuntime
        {
            DataHeaderRowExport,
            DependentVariable,
            HideText
        }

        /// <summary>
        /// Properties the import itself sets on questions and chapters.
        /// </summary>
        public enum eDimProps_QuestionInternal
        {
            Factor,
            HeaderAttachment,
            ICProp_AnsOrderEnum,
            ICProp_OrderEnum,
            ICProp_TopicOrderEnum,
            ValidateExpression,
            ValidateExpressionSupported
        }

        /// <summary>
        /// Further question properties an import may carry. The code names none; the enum lists
        /// them for the import white list (DimImportInfo).
        /// </summary>
        public enum eDimProps_ImportQuestionProperties
        {
        }

        #endregion

        #region Recording

        /// <summary>
        /// The recording to start when an interview is restarted: front camera video
        /// (VideoWithSound), back camera video (VideoSilent), silent sound recording of the
        /// interview (SoundOnlyNoVideo) or of user logic (SoundULonlyNoVideo), or the user
        /// logic recording to be kept (Save).
        /// </summary>
        public enum eStartRecording
        {
            None = 0,
            VideoWithSound,
            VideoSilent,
            SoundULonlyNoVideo,
            SoundOnlyNoVideo,
            Save
        }

        /// <summary>
        /// The recording a question's recording property starts.
        /// </summary>
        public static eStartRecording StartRecordingFromProp(eDimProps_QuestionRuntime inProp)
        {
            eStartRecording retVal = eStartRecording.None;
            switch (inProp)
            {
                case eDimProps_QuestionRuntime.FrontVideoRecord:
                    retVal = eStartRecording.VideoWithSound;
                    break;
                case eDimProps_QuestionRuntime.VideoRecord:
                    retVal = eStartRecording.VideoSilent;
                    break;
                case eDimProps_QuestionRuntime.SilentRecord:
                    retVal = eStartRecording.SoundOnlyNoVideo;
                    break;
            }
            return retVal;
        }

        #endregion
    }
}
