/*
 * Keeps a small, bounded log of location events for one subject and stores it as XML.
 * LocationLogEntries gives each LocationLogEntry a running Order number, and CompareTo sorts
 * entries by that number. AddLocationLogLine stamps each new entry and files it into one of three
 * slots by its action: a single start entry, a queue of location-set entries, or a queue of at
 * most three location-not-set entries. GetLogLines merges those slots into the capped list that
 * ToXmlElement writes and Print formats. FromXmlElement rebuilds the slots from that written list
 * and gives the entries new Order values in document order.
 */
using System;

namespace SurveyToGo.ExecuteEngines {
    /// <summary>
    /// Entries compare by Order only, ascending; Timestamp plays no part in sorting.
    /// </summary>
    public class LocationLogEntry : IComparable<LocationLogEntry> {
        public enum eLocationLogAction { SubjectStartedWithLocation, SubjectStartedWithoutLocation, SubjectLocationWasSet, SubjectLocationWasNotSet };
        /// <summary>
        /// Longitude and latitude start at -1 and keep that value when AddLocationLogLine gets no
        /// location, so -1 marks an entry written without a position.
        /// </summary>
        private double mLongitude = -1;
        private double mLatitude = -1;
        /// <summary>
        /// Sequence number taken from LocationLogEntries.mCurrPos; it rises with each entry in one
        /// log and is the only sort key.
        /// </summary>
        public int Order;

        public DateTime Timestamp { get; set; }

        public eLocationLogAction Action { get; set; }

        public double Longitude {
            get { return mLongitude; }
            set { this.mLongitude = value; }
        }

        public double Latitude {
            get { return mLatitude; }
            set { this.mLatitude = value; }
        }

        public string Comment { get; set; }

        public string Provider { get; set; }

        public string GPSStatus { get; set; }

        public int CompareTo(LocationLogEntry e)
        {
            return this.Order - e.Order;
        }
    }

    /* lines are always a max of 5 lines here.  It will follow 
     * the following order:
     * * SubjectStarted entry is always first
     * * Last SubjectWasSet entry 
     * * Last 3 Subject Was Not Set Entries
     * 
     * Method AddLocationLogLine takes care of filtering entries in order to ensure this 
     * structure
     */
    public class LocationLogEntries {
        /// <summary>
        /// Only the most recent start entry is kept; a later start action replaces it.
        /// </summary>
        private LocationLogEntry mSubjectStartedEntry;
        private System.Collections.Generic.Queue<LocationLogEntry> mLocationSetLines;
        private System.Collections.Generic.Queue<LocationLogEntry> mLocationNotSetLines;

        private const int kListSize = 3;
        /// <summary>
        /// Next Order value to hand out; it starts at zero and goes up by one for each entry added
        /// or loaded.
        /// </summary>
        private int mCurrPos;

        public LocationLogEntries() {
            this.mLocationSetLines = new System.Collections.Generic.Queue<LocationLogEntry>();
            this.mLocationNotSetLines = new System.Collections.Generic.Queue<LocationLogEntry>();
        }

        /// <summary>
        /// Writes the filtered lines from GetLogLines, not the raw queues, as LLE elements in
        /// ascending Order. Timestamps are written as UTC file time and the action as its enum
        /// integer. A null log writes nothing, and an exception stops the writing but leaves the
        /// entries already appended in place.
        /// </summary>
        public static void ToXmlElement(System.Xml.XmlDocument ioDocument, System.Xml.XmlElement ioElement, LocationLogEntries inLog) {
            try {
                if (inLog != null) {
                    System.Collections.Generic.List<LocationLogEntry> lLogLines = inLog.GetLogLines();
                    foreach (LocationLogEntry lLogLine in lLogLines) {
                        System.Xml.XmlElement lLLEValue = ioDocument.CreateElement("LLE");
                        System.Xml.XmlElement lValue = ioDocument.CreateElement("TS");
                        lValue.InnerText = System.Xml.XmlConvert.ToString(lLogLine.Timestamp.ToFileTimeUtc());
                        lLLEValue.AppendChild(lValue);

                        lValue = ioDocument.CreateElement("A");
                        lValue.InnerText = System.Xml.XmlConvert.ToString((int)lLogLine.Action);
                        lLLEValue.AppendChild(lValue);

                        lValue = ioDocument.CreateElement("LO");
                        lValue.InnerText = System.Xml.XmlConvert.ToString(lLogLine.Longitude);
                        lLLEValue.AppendChild(lValue);

                        lValue = ioDocument.CreateElement("LA");
                        lValue.InnerText = System.Xml.XmlConvert.ToString(lLogLine.Latitude);
                        lLLEValue.AppendChild(lValue);

                        lValue = ioDocument.CreateElement("P");
                        lValue.InnerText = lLogLine.Provider;
                        lLLEValue.AppendChild(lValue);

                        lValue = ioDocument.CreateElement("C");
                        lValue.InnerText = lLogLine.Comment;
                        lLLEValue.AppendChild(lValue);

                        lValue = ioDocument.CreateElement("S");
                        lValue.InnerText = lLogLine.GPSStatus;
                        lLLEValue.AppendChild(lValue);

                        ioElement.AppendChild(lLLEValue);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Each direct child element is read as one entry whatever its name; its fields are matched
        /// by name, and missing ones keep their defaults (longitude and latitude -1). Entries
        /// arrive in the ascending order ToXmlElement wrote, so the new Order values from mCurrPos
        /// keep their relative order. mCurrPos ends past the last entry, so later
        /// AddLocationLogLine calls sort after the loaded ones. Loaded entries are queued without
        /// the size checks that AddLocationLogLine applies.
        /// </summary>
        public static LocationLogEntries FromXmlElement(System.Xml.XmlElement element) {
            LocationLogEntries lResult = new LocationLogEntries();
            try {
                System.Xml.XmlNodeList lChildNodes = element.ChildNodes;
                for (int i = 0; i < lChildNodes.Count; ++i) {
                    if (lChildNodes[i].ParentNode == element && lChildNodes[i].NodeType == System.Xml.XmlNodeType.Element) {
                        System.Xml.XmlNodeList lLLE = (lChildNodes[i] as System.Xml.XmlElement).ChildNodes;
                        LocationLogEntry lResultEntry = new LocationLogEntry();
                        for (int j = 0; j < lLLE.Count; j++) {
                            if (lLLE[j].NodeType == System.Xml.XmlNodeType.Element && lLLE[j].ParentNode == lChildNodes[i]) {
                                if (lLLE[j].Name == "TS") {
                                    // FromFileTimeUtc returns a UTC-kind DateTime, so a reloaded
                                    // Timestamp is in UTC even if the entry was stamped with local
                                    // time.
                                    lResultEntry.Timestamp = System.DateTime.FromFileTimeUtc(System.Xml.XmlConvert.ToInt64(lLLE[j].InnerText));
                                } else if (lLLE[j].Name == "A") {
                                    lResultEntry.Action = (LocationLogEntry.eLocationLogAction)System.Xml.XmlConvert.ToInt32(lLLE[j].InnerText);
                                } else if (lLLE[j].Name == "LO") {
                                    lResultEntry.Longitude = System.Xml.XmlConvert.ToDouble(lLLE[j].InnerText);
                                } else if (lLLE[j].Name == "LA") {
                                    lResultEntry.Latitude = System.Xml.XmlConvert.ToDouble(lLLE[j].InnerText);
                                } else if (lLLE[j].Name == "P") {
                                    lResultEntry.Provider = lLLE[j].InnerText;
                                } else if (lLLE[j].Name == "C") {
                                    lResultEntry.Comment = lLLE[j].InnerText;
                                } else if (lLLE[j].Name == "S") {
                                    lResultEntry.GPSStatus = lLLE[j].InnerText;
                                }
                            }
                        }

                        // An action integer outside the four enum values matches no case, so that
                        // entry is dropped. If several start entries are read, the last one wins.
                        switch (lResultEntry.Action) {
                            case LocationLogEntry.eLocationLogAction.SubjectStartedWithLocation:
                            case LocationLogEntry.eLocationLogAction.SubjectStartedWithoutLocation:
                                lResultEntry.Order = lResult.mCurrPos ++;
                                lResult.mSubjectStartedEntry = lResultEntry;
                                break;
                            case LocationLogEntry.eLocationLogAction.SubjectLocationWasNotSet:
                                lResultEntry.Order = lResult.mCurrPos ++;
                                lResult.mLocationNotSetLines.Enqueue(lResultEntry);
                                break;
                            case LocationLogEntry.eLocationLogAction.SubjectLocationWasSet:
                                lResultEntry.Order = lResult.mCurrPos ++;
                                lResult.mLocationSetLines.Enqueue(lResultEntry);
                                break;
                        }
                    }
                }
            } catch { }

            return lResult;
        }

        /// <summary>
        /// Returns one line per entry from GetLogLines, each ending in CRLF. It returns
        /// &lt;EMPTY&gt; when there are no lines, and appends &lt;Error Generating&gt; if
        /// formatting throws.
        /// </summary>
        public string Print() {
            System.Text.StringBuilder lSB = new System.Text.StringBuilder();

            try {
                System.Collections.Generic.List<LocationLogEntry> lLines = this.GetLogLines();

                if (lLines.Count > 0) {
                    foreach (LocationLogEntry lEntry in lLines) {
                        lSB.Append(string.Format("TS=[{0}]; IS=[{1}], LO=[{2}], LA=[{3}], P=[{4}], Comment=[{5}]\r\n", lEntry.Timestamp, lEntry.Action, lEntry.Longitude, lEntry.Latitude, lEntry.Provider, lEntry.Comment));
                    }
                } else {
                    lSB.Append("<EMPTY>");
                }
            } catch {
                lSB.Append("<Error Generating>");
            }

            return lSB.ToString();
        }

        /// <summary>
        /// Order is taken before the action is examined, so every call uses up one number,
        /// including a start entry that replaces an earlier one. With no location, Provider and
        /// GPSStatus become empty strings and the coordinates stay -1.
        /// </summary>
        public void AddLocationLogLine(LocationLogEntry.eLocationLogAction inAction, string inComment, ILocation inLocation) {
            try {
                LocationLogEntry lEntry = new LocationLogEntry();
                lEntry.Timestamp = System.DateTime.Now;
                lEntry.Action = inAction;
                if (inLocation != null) {
                    lEntry.Longitude = inLocation.Longitude;
                    lEntry.Latitude = inLocation.Latitude;
                    lEntry.Provider = inLocation.Provider;
                    lEntry.GPSStatus = inLocation.GetFullInfo();
                } else {
                    lEntry.Provider = string.Empty;
                    lEntry.GPSStatus = string.Empty;
                }

                lEntry.Comment = inComment;
                lEntry.Order = this.mCurrPos++;

                switch (inAction) {
                    case LocationLogEntry.eLocationLogAction.SubjectStartedWithLocation:
                    case LocationLogEntry.eLocationLogAction.SubjectStartedWithoutLocation:
                        mSubjectStartedEntry = lEntry;
                        break;
                    case LocationLogEntry.eLocationLogAction.SubjectLocationWasNotSet:
                        // Removing the oldest entry before adding keeps the three newest not-set
                        // entries. With 2, 3 and 5 queued, adding 7 drops 2 and leaves 3, 5, 7.
                        if (this.mLocationNotSetLines.Count >= kListSize) {
                            this.mLocationNotSetLines.Dequeue();
                        }
                        this.mLocationNotSetLines.Enqueue(lEntry);
                        break;
                    case LocationLogEntry.eLocationLogAction.SubjectLocationWasSet:
                        if (mLocationSetLines.Count > kListSize) {
                            this.mLocationSetLines.Dequeue();
                        }
                        this.mLocationSetLines.Enqueue(lEntry);
                        break;
                }
            } catch { }
        }

        private string GetGPStatus(double? inLongitude, double? inLatitude, string inProvider) {
            System.Text.StringBuilder lGPSStatus = new System.Text.StringBuilder();
            if (inProvider != null) {
                lGPSStatus.Append("Provider: ");
                lGPSStatus.Append(inProvider);
            }

            return lGPSStatus.ToString();
        }

        /// <summary>
        /// Returns at most kListSize + 2 lines, 5 in total, sorted by Order. The start entry and
        /// the newest set entry come first; the remaining slots go to the not-set entries, then to
        /// the newest of the older set entries.
        /// </summary>
        public System.Collections.Generic.List<LocationLogEntry> GetLogLines() {
            // Example: start entry Order 0, set queue 1, 4, 6, not-set queue 2, 3, 5. The start
            // entry and set entry 6 are added first. The rest of the set queue sorts to 1, 4,
            // reverses to 4, 1, and the not-set entries go in front, giving 2, 3, 5, 4, 1. Entries
            // are added until five are held, so 2, 3 and 5 fill the list and 4 and 1 are left out.
            // The final sort returns 0, 2, 3, 5, 6.
            System.Collections.Generic.List<LocationLogEntry> lResult = new System.Collections.Generic.List<LocationLogEntry>();
            if (this.mSubjectStartedEntry != null) {
                lResult.Add(this.mSubjectStartedEntry);
            }

            System.Collections.Generic.List<LocationLogEntry> lLLLines = new System.Collections.Generic.List<LocationLogEntry>(this.mLocationSetLines.ToArray());
            if (lLLLines.Count > 0) {
                lResult.Add(lLLLines[lLLLines.Count - 1]);
                lLLLines.RemoveAt(lLLLines.Count - 1);
            }

            // Sort followed by Reverse puts the older set entries newest first, so when slots
            // remain, the newest of them are taken before older ones.
            lLLLines.Sort();
            lLLLines.Reverse();
            lLLLines.InsertRange(0, this.mLocationNotSetLines.ToArray());
            foreach (LocationLogEntry lEntry in lLLLines) {
                if (lResult.Count >= (kListSize + 2)) {
                    break;
                }
                lResult.Add(lEntry);
            }

            // Sorting again by Order restores time order after the selection above, which picked
            // entries by priority.
            lResult.Sort();

            return lResult;
        }

        public int Count {
            // Counts the stored entries in all three slots, so it can exceed the number of lines
            // GetLogLines returns or ToXmlElement writes.
            get { return (this.mSubjectStartedEntry != null ? 1 : 0) + this.mLocationNotSetLines.Count + this.mLocationSetLines.Count; }
        }
    }
}
