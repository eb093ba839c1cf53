/*
 * Identifies the extra per-interview fields: two fixed metrics, numbered text and integer custom
 * slots, PII slots and a stop comment. Each member is pinned to an explicit integer, so its stored
 * number does not depend on declaration order.
 */
namespace SurveyToGo.UserLogic.Interfaces
{
    public enum eInterviewExtraField
    {
        AttemptsPerCompletedInterview   = 0,
        AdherenceToMethodology          = 1,
        CustomData1                     = 2,
        CustomData2                     = 3,
        CustomData3                     = 4,
        CustomData4                     = 5,
        CustomData5                     = 6,
        CustomData6                     = 7,
        CustomDataInt1                  = 8,
        CustomDataInt2                  = 9,
        CustomDataInt3                  = 10,
        CustomDataInt4                  = 11,
        CustomDataInt5                  = 12,
        CustomDataInt6                  = 13,
        InterviewStopComment            = 14,
        /// <summary>
        /// Numbering jumps from 14 to 18 here, so 15 through 17 have no member. The values cannot
        /// be treated as a contiguous range or used as array indexes.
        /// </summary>
        CustomDataPII1                  = 18,
        CustomDataPII2                  = 19,
        CustomDataPII3                  = 20,
        /// <summary>
        /// Each PII integer slot sits 3 above its text twin, for example CustomDataPII1 is 18 and
        /// CustomDataPIIInt1 is 21.
        /// </summary>
        CustomDataPIIInt1               = 21,
        CustomDataPIIInt2               = 22,
        CustomDataPIIInt3               = 23,
        /// <summary>
        /// Slots 7 to 12 take values 24 to 35, after the PII block. Within each group,
        /// CustomDataIntN is still CustomDataN plus 6: CustomData1 is 2 and CustomDataInt1 is 8,
        /// and CustomData7 is 24 and CustomDataInt7 is 30.
        /// </summary>
        CustomData7                     = 24,
        CustomData8                     = 25,
        CustomData9                     = 26,
        CustomData10                    = 27,
        CustomData11                    = 28,
        CustomData12                    = 29,
        CustomDataInt7                  = 30,
        CustomDataInt8                  = 31,
        CustomDataInt9                  = 32,
        CustomDataInt10                = 33,
        CustomDataInt11                = 34,
        CustomDataInt12                = 35
    }
}
