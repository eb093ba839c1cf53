namespace SurveyToGo.Logic
{
    #region eSurveySaveType

    /// <summary>
	/// What type to save?
	/// </summary>
	public enum eSurveySaveType
    {
        /// <summary>
		/// Legacy
		/// </summary>
		Legacy,
        /// <summary>
		/// Part by part
		/// </summary>
		FullStream,
        /// <summary>
		/// The whole survey at once, but without Compression
		/// </summary>
		Uncompressed,
    }

    #endregion eSurveySaveType
}
