/*
 * Wraps subject headers, assignings, action-log history entries and quota buckets as row objects
 * whose properties give display-ready text, counts and icons. Each wrapper keeps the object passed
 * to its constructor and recomputes every property on each read, so a row reflects later changes
 * to that object. Icons come from MainFormV2.Instance by an index chosen here, so that form's
 * singleton must exist before any Image property is read.
 */
using System;
using System.Text;
using SurveyToGo.Logic;
using SurveyToGo.ExecuteEngines;
using System.Drawing;

namespace SurveyToGo.Pocket.Forms {
    public class SubjectItemV2
    {
        protected SubjectHeader mSubject;

        /// <summary>
        /// Chosen per row at construction; when true, Data returns the interview stop comment from
        /// the custom columns instead of the subject data.
        /// </summary>
        private bool mShowStopComment;

        public SubjectItemV2(SubjectHeader inSubject, bool inShowStopComment)
        {
            mSubject = inSubject;
            mShowStopComment = inShowStopComment;
        }
        
        public SubjectHeader Subject
        {
            get
            {
                return mSubject;
            }
        }

        public string Date
        {
            get {

                // Rebuilds a culture from the current culture's LCID with user overrides enabled
                // on every read, so the timestamp follows the user's regional date and time
                // settings.
                System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo(System.Globalization.CultureInfo.CurrentCulture.LCID, true);
                return mSubject.TimeStamp.ToString(culture.DateTimeFormat);
            }
        }

        public string Name
        {
            get
            {
                string s = mSubject.Name;

                // Because && binds tighter than ||, a returned subject always gets the prefix,
                // while an upload-after-stopped subject gets it only once ServerID is positive;
                // for example ServerID 17 and name "X" give "(17)X".
                if (mSubject.IsReturned ||
                    mSubject.IsUploadAfterStopped && mSubject.ServerID > 0)
                {
                    s = string.Format("({0}){1}", mSubject.ServerID, mSubject.Name);
                }

                return s;
            }
        }

        public string Data
        {
            get
            {
                string result;

                if (mShowStopComment)
                {
                    result = mSubject.CustomColumns.GetString(SubjectCustomColumns.eInterviewExtraField.InterviewStopComment);
                }
                else
                {
                    // A null SubjectData becomes an empty string, so callers never receive null on
                    // this branch.
                    result = (mSubject.SubjectData != null) ? mSubject.SubjectData : string.Empty;
                }

                return result;
            }
        }

        public string DeviceIndex
        {
            get
            {
                return mSubject.GetSurveyDisplayDeviceIndex();
            }
        }

        /// <summary>
        /// Any state without a case here, as well as Filtered, maps to index 0.
        /// </summary>
        private int UIStateToImageIndex(eSubjectClientUIState inState)
        {
            int i = 0;

            switch (inState)
            {
                // Complete
                case eSubjectClientUIState.Completed:
                    i = 4;
                    break;
                // Need to catch up
                case eSubjectClientUIState.Partial:
                    i = 3;
                    break;
                // Return
                case eSubjectClientUIState.Filtered:
                    i = 0;
                    break;
            }

            return i;
        }

        public Image Image
        {
            get
            {
                // The index is looked up again on each read, so the icon changes as soon as
                // UIState does.
                return MainFormV2.Instance.GetSubjectImageByIndex(UIStateToImageIndex(mSubject.UIState));
            }
        }
    }

    public class AssigningItemV2
    {
        protected Assigning mAssigning;

        public AssigningItemV2(Assigning inAssigning)
        {
            mAssigning = inAssigning;
        }

        public bool IsAnonymous
        {
            get
            {
                // The stored ID is compared as a string with the enum member's name produced by
                // ToString, so the match depends on that exact name.
                return mAssigning.SubSubjStoreID == ServerClientEnums.eSpeicalSubjStoreID.STGAnonymous.ToString();
            }
        }

        public string Name
        {
            get
            {
                return (IsAnonymous) ? "Anonymous" : mAssigning.SubjectName;
            }
        }

        public string Quota
        {
            get
            {
                return mAssigning.QuataToString();
            }
        }

        public string Executions
        {
            get
            {
                return mAssigning.Executings.ToString();
            }
        }

        public Image Image
        {
            get
            {
                // Anonymous assignings use image index 2 and named ones use index 1.
                return MainFormV2.Instance.GetSubjectImageByIndex((IsAnonymous) ? 2 : 1);
            }
        }

        public Assigning Assigning
        {
            get
            {
                return mAssigning;
            }
        }


        public int Executings
        {
            get { return mAssigning.Executings; }
        }
    }

    public class HistoryItemV2
    {
        protected SubjectLogManager.ActionLogHistory mHistory;

        public HistoryItemV2(SubjectLogManager.ActionLogHistory inHistory)
        {
            mHistory = inHistory;
        }

        public SubjectLogManager.ActionLogHistory History
        {
            get
            {
                return mHistory;
            }
        }

        public DateTime Date
        {
            get { return mHistory.Date; }
        }

        public int Canceled
        {
            get { return mHistory.Canceled; }
        }

        public int Completed
        {
            // Completed reads the history's Conducted count, and Uploaded below reads Synced.
            get { return mHistory.Conducted; }
        }

        public int Uploaded
        {
            get { return mHistory.Synced; }
        }
    }

    public class BucketItemV2
    {
        /// <summary>
        /// These values double as image indexes and, for kAllGood, as the zero that remaining is
        /// compared against in Image.
        /// </summary>
        protected const int kAllGood = 0;
        protected const int kUnderQuota = 1;
        protected const int kOverQuota = 2;

        protected Bucket mBucket;
        private string mBucketName;
        /// <summary>
        /// Added to the bucket's own current count in CountCurrent and Image, so both always report
        /// the same total.
        /// </summary>
        private int mDBBucketCount;

        public BucketItemV2(Bucket inBucket, string inBucketName, int inDBCount)
        {
            mBucket = inBucket;
            mBucketName = inBucketName;
            mDBBucketCount = inDBCount;
        }

        public string Name
        {
            get { return mBucketName; }
        }

        public int CountCurrent
        {
            get
            {
                // For example, CountCurr 3 plus a DB count of 2 gives 5.
                return mBucket.CountCurr + mDBBucketCount; 
            }
        }

        public int CountTarget
        {
            get { return mBucket.CountTarget; }
        }

        public string Stats
        {
            get
            {
                string result = string.Empty;
                // With a current total of 5 and a target of 8 this yields "5/8".
                result += string.Concat(CountCurrent.ToString(), "/", CountTarget.ToString());
                return result;
            }
        }

        public Bucket Bucket
        {
            get
            {
                return mBucket;
            }
        }

        public Image Image
        {
            get
            {
                // The three checks below are mutually exclusive on the sign of remaining: target 8
                // with 5 counted leaves 3 and picks kUnderQuota (1); target 5 leaves 0 and picks
                // kAllGood (0); target 4 leaves -1 and picks kOverQuota (2).
                int inc = mBucket.CountCurr + mDBBucketCount;
                int remaining = mBucket.CountTarget - inc;
                int imageIndex = kAllGood;

                if (remaining == kAllGood)
                {
                    imageIndex = kAllGood;
                }
                if (remaining > kAllGood)
                {
                    imageIndex = kUnderQuota;
                }
                if (remaining < kAllGood)
                {
                    imageIndex = kOverQuota;
                }

                return MainFormV2.Instance.GetBucketImageByIndex(imageIndex);
            }
        }
    }
}
