/*
 * Records one survey timing event (show, hide, leave, enter, or start of a child survey) with its
 * timestamp and the duration so far in seconds. It also converts arrays of these records to and
 * from XML. ToXmlElement writes one SD element per record with TS, A and CD children.
 * FromXmlElement reads each direct child element back as one record, in document order.
 */
using System;

namespace SurveyToGo.ExecuteEngines {
    public class SurveyDurationLog {
        public enum eSurveyDurationAction { ShowSurvey, HideSurvey, LeaveSurvey, StartChildSurvey, EnterSurvey };
        private DateTime mTimestamp;
        private eSurveyDurationAction mAction;
        private int mCurrentDuration;

        public DateTime Timestamp { get { return this.mTimestamp; } set { this.mTimestamp = value; } }
        public eSurveyDurationAction Action { get { return this.mAction; } set { this.mAction = value; } }
        public int CurrentDurationInSeconds { get { return this.mCurrentDuration; } set { this.mCurrentDuration = value; } }
        /// <summary>
        /// Builds the TimeSpan from whole seconds; values over 59 carry into minutes and hours, so
        /// 3725 gives 1 hour 2 minutes 5 seconds.
        /// </summary>
        public TimeSpan CurrentDuration { get { return new TimeSpan(0, 0, this.mCurrentDuration); } }

        /// <summary>
        /// A null array writes nothing. The timestamp is stored as UTC file time and the action as
        /// its enum integer. There is no try block, so any failure reaches the caller.
        /// </summary>
        public static void ToXmlElement(System.Xml.XmlDocument ioDocument, System.Xml.XmlElement ioElement, SurveyDurationLog[] inLog) {
            if (inLog != null) {
                foreach (SurveyDurationLog lLine in inLog) {
                    System.Xml.XmlElement lValue = ioDocument.CreateElement("SD");
                    System.Xml.XmlElement lTimestamp = ioDocument.CreateElement("TS");
                    lTimestamp.InnerText = lLine.Timestamp.ToFileTimeUtc().ToString();
                    lValue.AppendChild(lTimestamp);

                    lTimestamp = ioDocument.CreateElement("A");
                    lTimestamp.InnerText = ((int)lLine.Action).ToString();
                    lValue.AppendChild(lTimestamp);

                    lTimestamp = ioDocument.CreateElement("CD");
                    lTimestamp.InnerText = lLine.CurrentDurationInSeconds.ToString();
                    lValue.AppendChild(lTimestamp);

                    ioElement.AppendChild(lValue);
                }
            }
        }

        /// <summary>
        /// There is no catch, so an unparsable TS, A or CD value throws to the caller and no
        /// records are returned. A missing field leaves that part of the record at its default:
        /// DateTime.MinValue, ShowSurvey or zero seconds.
        /// </summary>
        public static SurveyDurationLog[] FromXmlElement(System.Xml.XmlElement element) {
            System.Collections.Generic.List<SurveyDurationLog> lResult = new System.Collections.Generic.List<SurveyDurationLog>();
            System.Xml.XmlNodeList lChildNodes = element.ChildNodes;
            for (int i = 0; i < lChildNodes.Count; ++i) {
                if (lChildNodes[i].ParentNode == element && lChildNodes[i].NodeType == System.Xml.XmlNodeType.Element) {
                    System.Xml.XmlNodeList lSDChildNodes = lChildNodes[i].ChildNodes;
                    SurveyDurationLog lElement = new SurveyDurationLog();
                    for (int j = 0; j < lSDChildNodes.Count; ++j) {
                        if (lSDChildNodes[j].NodeType == System.Xml.XmlNodeType.Element && lSDChildNodes[j].ParentNode == lChildNodes[i]) {
                            if (lSDChildNodes[j].Name == "TS") {
                                // FromFileTimeUtc yields a UTC-kind DateTime, whatever kind the
                                // record had when it was written.
                                lElement.Timestamp = DateTime.FromFileTimeUtc(Int64.Parse(lSDChildNodes[j].InnerText));
                            } else if (lSDChildNodes[j].Name == "A") {
                                lElement.Action = (eSurveyDurationAction)Convert.ToInt32(lSDChildNodes[j].InnerText);
                            } else if (lSDChildNodes[j].Name == "CD") {
                                lElement.CurrentDurationInSeconds = Convert.ToInt32(lSDChildNodes[j].InnerText);
                            }
                        }
                    }

                    lResult.Add(lElement);
                }
            }

            return lResult.ToArray();
        }

        /// <summary>
        /// Multiplies in long ticks, so a large count such as 1,000,000 seconds (10^13 ticks) does
        /// not overflow.
        /// </summary>
        public static TimeSpan FromSeconds(int inSeconds) {
            return new TimeSpan(((long)inSeconds) * TimeSpan.TicksPerSecond);
        }
    }
}
