/*
 * Holds a fixed-width file map: a DataTable in which each row ties a survey variable to a start
 * and end character position, plus map settings and an ordered list of column captions, all packed
 * into a property string for saving. A saved map is read back by DesrializeData or
 * LegacyDesrializeData. ParseCurrentMapFromDefaultSurveyMap then reconciles it with a default map
 * built from the current survey. That pass adds any missing columns and refreshes texts and IDs of
 * rows that still match. It marks unmatched rows Deleted and returns the survey rows the map
 * lacks, marked New or Excluded. Matching relies on the prefixed string keys from GetVariableKey,
 * the same keys CreateRowsDic indexes rows under.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.ComponentModel;
using Lorbenix.GenericLib;

namespace SurveyToGo.Logic
{
    public class FixedFileMapMetaData
    {
        public static readonly int sSchemaVersion = 1; // increase only if schema changes
        /// <summary>
        /// Set only through the bool constructor; when true, SerializeData writes the property
        /// format with compressed binary table data, and when false a call with data falls back to
        /// LegacySerializeData.
        /// </summary>
        bool mHasSchemaVersion;

        /// <summary>
        /// The digit count of int.MaxValue (2147483647), so the value is 10.
        /// </summary>
        public static uint SubjectIDMaxChars = (uint)int.MaxValue.ToString().Length;

        /// <summary>
        /// Each pair holds an eMapColumns member name as key and Logic.Utils.SplitCamelCase of that
        /// name as value, giving 15 caption pairs in their own order. QuestionID, AnswerID,
        /// TopicID, IterationValue and the internal columns are left out. The element type matches
        /// OrderedColMetaData.
        /// </summary>
        public static KeyValuePair<string, string>[] sDefaultFixedFileMapColumns = new KeyValuePair<string, string>[]
            {
            new KeyValuePair<string, string>(FixedFileMapMetaData.eMapColumns.VariableName.ToString(), Logic.Utils.SplitCamelCase(FixedFileMapMetaData.eMapColumns.VariableName.ToString())),
            new KeyValuePair<string, string>(FixedFileMapMetaData.eMapColumns.QuestionVariableName.ToString(), Logic.Utils.SplitCamelCase(FixedFileMapMetaData.eMapColumns.QuestionVariableName.ToString())),
            new KeyValuePair<string, string>(FixedFileMapMetaData.eMapColumns.QuestionType.ToString(), Logic.Utils.SplitCamelCase(FixedFileMapMetaData.eMapColumns.QuestionType.ToString())),
            new KeyValuePair<string, string>(FixedFileMapMetaData.eMapColumns.StartIndex.ToString(), Logic.Utils.SplitCamelCase(FixedFileMapMetaData.eMapColumns.StartIndex.ToString())),
            new KeyValuePair<string, string>(FixedFileMapMetaData.eMapColumns.EndIndex.ToString(), Logic.Utils.SplitCamelCase(FixedFileMapMetaData.eMapColumns.EndIndex.ToString())),
            new KeyValuePair<string, string>(FixedFileMapMetaData.eMapColumns.QuestionText.ToString(), Logic.Utils.SplitCamelCase(FixedFileMapMetaData.eMapColumns.QuestionText.ToString())),
            new KeyValuePair<string, string>(FixedFileMapMetaData.eMapColumns.TopicText.ToString(), Logic.Utils.SplitCamelCase(FixedFileMapMetaData.eMapColumns.TopicText.ToString())),
            new KeyValuePair<string, string>(FixedFileMapMetaData.eMapColumns.AnswerText.ToString(), Logic.Utils.SplitCamelCase(FixedFileMapMetaData.eMapColumns.AnswerText.ToString())),
            new KeyValuePair<string, string>(FixedFileMapMetaData.eMapColumns.QuestionIndex.ToString(), Logic.Utils.SplitCamelCase(FixedFileMapMetaData.eMapColumns.QuestionIndex.ToString())),
            new KeyValuePair<string, string>(FixedFileMapMetaData.eMapColumns.IsOtherSpecify.ToString(), Logic.Utils.SplitCamelCase(FixedFileMapMetaData.eMapColumns.IsOtherSpecify.ToString())),
            new KeyValuePair<string, string>(FixedFileMapMetaData.eMapColumns.IterationNumber.ToString(), Logic.Utils.SplitCamelCase(FixedFileMapMetaData.eMapColumns.IterationNumber.ToString())),
            new KeyValuePair<string, string>(FixedFileMapMetaData.eMapColumns.RangeMin.ToString(), Logic.Utils.SplitCamelCase(FixedFileMapMetaData.eMapColumns.RangeMin.ToString())), 
            new KeyValuePair<string, string>(FixedFileMapMetaData.eMapColumns.RangeMax.ToString(), Logic.Utils.SplitCamelCase(FixedFileMapMetaData.eMapColumns.RangeMax.ToString())), 
            new KeyValuePair<string, string>(FixedFileMapMetaData.eMapColumns.FixedPosition.ToString(), Logic.Utils.SplitCamelCase(FixedFileMapMetaData.eMapColumns.FixedPosition.ToString())),
            new KeyValuePair<string, string>(FixedFileMapMetaData.eMapColumns.IsOtherSpecifyTopic.ToString(), Logic.Utils.SplitCamelCase(FixedFileMapMetaData.eMapColumns.IsOtherSpecifyTopic.ToString())),
            };

        /// <summary>
        /// mSettings and mProperties are created by their field initializers before this body runs,
        /// so the default setters have a store to write into; mHasSchemaVersion stays false here.
        /// </summary>
        public FixedFileMapMetaData()
        {
            SetSettingsDefaultValues();
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the setting defaults are in place
        /// before the schema flag is recorded.
        /// </summary>
        public FixedFileMapMetaData(bool inHasSchemaVersion)
            : this()
        {
            mHasSchemaVersion = inHasSchemaVersion;
        }

        /// <summary>
        /// Calling the TakeMinimumSpace setter with false would also recompute Length on every row
        /// of MapMetaData. During construction MapMetaData is still null, so here only the setting
        /// itself is stored.
        /// </summary>
        public void SetSettingsDefaultValues()
        {
            TakeMinimumSpace = false;
            UseBinData = true;
        }

        /// <summary>
        /// Stores TakeMinSpace and BinData. SerializeData copies its text into the Settings slot of
        /// mProperties, and DesrializeData replaces the whole object with one parsed from that
        /// slot.
        /// </summary>
        private FixedFileMapMetaData.ASCIISettings mSettings = new FixedFileMapMetaData.ASCIISettings(string.Empty);

        /// <summary>
        /// Holds the Settings, Columns and Data strings; SerializeData returns its text as the
        /// serialized map, and DesrializeData replaces it with one built from the input.
        /// </summary>
        private FixedFileMapMetaData.ASCIIProperties mProperties = new FixedFileMapMetaData.ASCIIProperties(string.Empty);

        public bool IsDirty { get; set; }
        public string Name { get; set; }
        public int ID { get; set; }

        /// <summary>
        /// Backing field for MapMetaData. CreateRowsDic, AddNewColumnsToCurrentMap and
        /// ParseCurrentMapFromDefaultSurveyMap read it without a null check, so a table must be
        /// assigned first.
        /// </summary>
        DataTable mMapData;
        public DataTable MapMetaData
        {
            get { return mMapData; }
            set { mMapData = value; }
        }

        /// <summary>
        /// Caption pairs in the order the user sees them. Both serializers write each pair as
        /// {"key":"value"} with commas between pairs, for example {"A":"a"},{"B":"b"}, and both
        /// deserializers rebuild the array from that text.
        /// </summary>
        public KeyValuePair<string, string>[] OrderedColMetaData { get; set; }

        /// <summary>
        /// Set to true by AddNewColumnsToCurrentMap when the loaded map lacked AnswerCode or
        /// TopicCode. While true, non-legacy question keys leave both codes out. Keys only match
        /// when the map side and the dictionary side were built under the same setting.
        /// </summary>
        public bool NeedToFillAnswerTopicCode = false;

        #region JSON properties + setter/getter
        /// <summary>
        /// The three private accessors read and write the string slots of mProperties, falling back
        /// to string.Empty when a slot holds nothing.
        /// </summary>
        private string Data
        {
            get { return mProperties.GetString(ASCIIProperties.eProperties.Data, string.Empty); }
            set { mProperties.SetStringOrClear(ASCIIProperties.eProperties.Data, value, string.Empty); }
        }
        private string Columns
        {
            get { return mProperties.GetString(ASCIIProperties.eProperties.Columns, string.Empty); }
            set { mProperties.SetStringOrClear(ASCIIProperties.eProperties.Columns, value, string.Empty); }
        }
        private string Settings
        {
            get { return mProperties.GetString(ASCIIProperties.eProperties.Settings, string.Empty); }
            set { mProperties.SetStringOrClear(ASCIIProperties.eProperties.Settings, value, string.Empty); }
        }

        /// <summary>
        /// Kept in mSettings under BinData and read as false when absent. DesrializeData uses it to
        /// choose between the compressed binary table path and the JSON table path.
        /// </summary>
        public bool UseBinData
        {
            get { return mSettings.GetBool(ASCIISettings.eMapSettings.BinData, false); }
            set { mSettings.SetBoolOrClear(ASCIISettings.eMapSettings.BinData, value, false); }
        }

        #endregion

        /// <summary>
        /// Builds the empty schema of a default map. Columns added by name alone are string
        /// columns. Length, StartIndex, EndIndex and ExtraLength are uint, QuestionID is int, and
        /// FixedPosition and EachAnswerDifVar are bool with a false default. State and Comment are
        /// not part of it; AddInternalColumns adds them.
        /// </summary>
        public static DataTable GenerateTable()
        {
            // Fixed File Mapping - Load All File
            DataTable mapData = new DataTable()
            {
                Columns =
                {
                    eMapColumns.QuestionIndex.ToString(), 
                    eMapColumns.QuestionType.ToString(), 
                    eMapColumns.QuestionText.ToString(), 
                    eMapColumns.TopicText.ToString(), 
                    eMapColumns.AnswerText.ToString(), 
                    eMapColumns.IsOtherSpecify.ToString(), 
                    eMapColumns.IsOtherSpecifyTopic.ToString(), 
                    eMapColumns.IterationNumber.ToString(), 
                    eMapColumns.IterationValue.ToString(), 
                    eMapColumns.VariableName.ToString(), 
                    eMapColumns.QuestionVariableName.ToString(), 
                    { eMapColumns.Length.ToString(), typeof(uint) },
                    { eMapColumns.StartIndex.ToString(), typeof(uint) },
                    { eMapColumns.EndIndex.ToString(), typeof(uint) },
                    eMapColumns.RangeMin.ToString(), 
                    eMapColumns.RangeMax.ToString(), 
                },
            };
            {
                // The braces scope col to this block. The false default lets later bool.Parse
                // calls on FixedPosition succeed for rows that never set it.
                DataColumn col = mapData.Columns.Add(eMapColumns.FixedPosition.ToString(), typeof(bool));
                col.DefaultValue = false;
            }

            mapData.Columns.Add(eMapColumns.QuestionID.ToString(), typeof(int));
            mapData.Columns.Add(eMapColumns.TopicID.ToString());
            mapData.Columns.Add(eMapColumns.TopicCode.ToString());
            mapData.Columns.Add(eMapColumns.AnswerID.ToString());
            mapData.Columns.Add(eMapColumns.AnswerCode.ToString());
            // Add returns the new column, so its default can be set in the same statement.
            mapData.Columns.Add(eMapColumns.EachAnswerDifVar.ToString(), typeof(bool)).DefaultValue = false;
            mapData.Columns.Add(eMapColumns.ExtraLength.ToString(), typeof(uint)).DefaultValue = 0;

            return mapData;
        }

        /// <summary>
        /// Adds the State column, typed as eRowState with default None, and the Comment column,
        /// plus Length when it is absent. State and Comment are added without a check, so a second
        /// call on the same table throws DuplicateNameException. The ref parameter is never
        /// reassigned.
        /// </summary>
        public static void AddInternalColumns(ref DataTable inMapData)
        {
            DataColumn col = new DataColumn(eMapColumns.State.ToString(), typeof(eRowState));
            col.DefaultValue = eRowState.None;
            inMapData.Columns.Add(col);
            inMapData.Columns.Add(eMapColumns.Comment.ToString());
            // Tables from GenerateTable already carry Length, so for them only State and Comment
            // are added; a loaded map may lack it.
            if (!inMapData.Columns.Contains(eMapColumns.Length.ToString()))
            {
                inMapData.Columns.Add(eMapColumns.Length.ToString(), typeof(uint));
            }
        }

        /// <summary>
        /// Indexes every map row under four keys: V_ (variable name and type), QV_ (question,
        /// answer and topic IDs plus the variable name), L_ (the legacy ID key) and Q_ (IDs without
        /// the variable name). The distinct prefixes keep the four key families apart in one
        /// case-insensitive dictionary. Rows that share a key end up in the same list.
        /// </summary>
        public DicOfList<string, DataRow> CreateRowsDic()
        {
            DicOfList<string, DataRow> defaultMapRows = new DicOfList<string, DataRow>(StringComparer.OrdinalIgnoreCase);
            foreach (DataRow row in mMapData.Rows)
            {
                defaultMapRows.AddToList(GetVariableKey(eASCIIMapVariableMatchingMode.ByVariableName, false, row, false), row);
                defaultMapRows.AddToList(GetVariableKey(eASCIIMapVariableMatchingMode.ByQuestionID, false, row, false), row);
                defaultMapRows.AddToList(GetVariableKey(eASCIIMapVariableMatchingMode.ByQuestionID, true, row, false), row);
                defaultMapRows.AddToList(GetVariableKey(eASCIIMapVariableMatchingMode.ByQuestionID, false, row, true), row);
            }
            return defaultMapRows;
        }

        /// <summary>
        /// Starts from the rows returned by Select() and removes every survey row that some map row
        /// matches; the rows left are survey variables the map does not cover. Removal compares
        /// DataRow references, so the dictionary lists must hold the same row objects as
        /// inSurveyTable.
        /// </summary>
        List<DataRow> FindNewVaraiblesNotInCurrentMap(DataTable inSurveyTable, eASCIIMapVariableMatchingMode inLoadMode, DicOfList<string, DataRow> inDefaultRowsDic)
        {
            List<DataRow> surveyRows = new List<DataRow>(inSurveyTable.Select());

            foreach (DataRow row in mMapData.Rows)
            {
                switch (inLoadMode)
                {
                    // In both combined modes the variable-name and question-ID lookups run for
                    // every map row. Removing a row twice has no further effect, so the order of
                    // the two modes does not matter here.
                    case eASCIIMapVariableMatchingMode.ByQuestionIDThenVariableName:
                    case eASCIIMapVariableMatchingMode.ByVariableNameThenQuestionID:
                        CheckAndRemoveRow(surveyRows, row, eASCIIMapVariableMatchingMode.ByVariableName, inDefaultRowsDic);
                        CheckAndRemoveRow(surveyRows, row, eASCIIMapVariableMatchingMode.ByQuestionID, inDefaultRowsDic);
                        break;
                    case eASCIIMapVariableMatchingMode.ByVariableName:
                        CheckAndRemoveRow(surveyRows, row, eASCIIMapVariableMatchingMode.ByVariableName, inDefaultRowsDic);
                        break;
                    case eASCIIMapVariableMatchingMode.ByQuestionID:
                    default:
                        // by default, we try to look for questions IDs
                        CheckAndRemoveRow(surveyRows, row, eASCIIMapVariableMatchingMode.ByQuestionID, inDefaultRowsDic);
                        break;
                }
            }
            return surveyRows;
        }

        /// <summary>
        /// Builds the map row's key with the variable check (QV_ in question mode, V_ in name mode)
        /// and removes every survey row listed under it. Only in question-ID mode, and only when
        /// that key is absent from the dictionary, is the L_ key tried instead.
        /// </summary>
        void CheckAndRemoveRow(List<DataRow> inRows, DataRow inRowToCheck, eASCIIMapVariableMatchingMode inLoadMode, DicOfList<string, DataRow> inDefaultRowsDic)
        {
            string key = GetVariableKey(inLoadMode, false, inRowToCheck, false);
            string legacyKey = GetVariableKey(inLoadMode, true, inRowToCheck, false);

            List<DataRow> list;
            if (inDefaultRowsDic.TryGetValue(key, out list))
            {
                foreach (DataRow surveyRow in list)
                {
                    inRows.Remove(surveyRow);
                }
            }
            // if not found we try the legacy key, but we only make legacy check in case of question id key
            else if (inLoadMode == eASCIIMapVariableMatchingMode.ByQuestionID && inDefaultRowsDic.TryGetValue(legacyKey, out list))
            {
                foreach (DataRow surveyRow in list)
                {
                    inRows.Remove(surveyRow);
                }
            }
        }

        /// <summary>
        /// Builds the string key used to pair rows. For example, take QuestionID 5, AnswerID null,
        /// TopicID 3, VariableName Q5, QuestionType Single, IterationValue null, TopicCode 2, an
        /// empty AnswerCode and both IsOtherSpecify flags False, with NeedToFillAnswerTopicCode
        /// false. That row gives the Q_ key "Q_5_@DBNULL@_3_Single_@DBNULL@_2__False_False". The
        /// QV_ key adds "_Q5" after the topic ID, the legacy key is "L_5_@DBNULL@_3_Q5_Single", and
        /// the name key is "V_Q5_Single".
        /// </summary>
        string GetVariableKey(eASCIIMapVariableMatchingMode inMode, bool inLegacy, DataRow r, bool inSkipVarCheck = true)
        {
            string key;
            if (inMode == eASCIIMapVariableMatchingMode.ByVariableName)
            {
                key = "V_" + GetValueForKey(r, eMapColumns.VariableName, true) + "_" + GetValueForKey(r, eMapColumns.QuestionType, true);
            }
            else // ByQuestionID
            {
                string questionId = GetValueForKey(r, eMapColumns.QuestionID, true);
                string answerId = GetValueForKey(r, eMapColumns.AnswerID, true);
                string topicId = GetValueForKey(r, eMapColumns.TopicID, true);
                // The two codes are read with plain ToString, so a null code contributes an empty
                // string rather than the @DBNULL@ marker, and both columns must exist on the row's
                // table.
                string answerCode = r[eMapColumns.AnswerCode.ToString()].ToString();
                string topicCode = r[eMapColumns.TopicCode.ToString()].ToString();

                if (inLegacy)
                    key = string.Format(
                        "L_{0}_{1}_{2}_{3}_{4}",
                        questionId,
                        answerId,
                        topicId,
                        GetValueForKey(r, eMapColumns.VariableName, true),
                        GetValueForKey(r, eMapColumns.QuestionType, true));
                else
                    key = string.Format(
                        "{0}_{1}_{2}_{3}{4}_{5}_{6}{7}{8}_{9}_{10}",
                        inSkipVarCheck ? "Q" : "QV",
                        questionId,
                        answerId,
                        topicId,
                        inSkipVarCheck ? string.Empty : string.Format("_{0}", GetValueForKey(r, eMapColumns.VariableName, true)),
                        GetValueForKey(r, eMapColumns.QuestionType, true),
                        GetValueForKey(r, eMapColumns.IterationValue, true),
                        NeedToFillAnswerTopicCode ? string.Empty : string.Format("_{0}", topicCode),
                        NeedToFillAnswerTopicCode ? string.Empty : string.Format("_{0}", answerCode),
                        GetValueForKey(r, eMapColumns.IsOtherSpecify, true),
                        GetValueForKey(r, eMapColumns.IsOtherSpecifyTopic, true)
                        );
            }

            return key;
        }

        string GetValueForKey(DataRow inRow, eMapColumns inColumn, bool inCheckNull)
        {
            return (inCheckNull && inRow[inColumn.ToString()] is DBNull) ? "@DBNULL@" : (inRow[inColumn.ToString()].ToString());
        }

        /// <summary>
        /// Stored in mSettings. Setting it to false also recomputes Length for each row as EndIndex
        /// - StartIndex + 1 + ExtraLength; for example, 10, 14 and 2 give 7. Rows where any of the
        /// three is null are left as they are, and setting true changes no rows.
        /// </summary>
        public bool TakeMinimumSpace
        {
            get { return mSettings.GetBool(ASCIISettings.eMapSettings.TakeMinSpace, false); }
            set
            {
                mSettings.SetBoolOrClear(ASCIISettings.eMapSettings.TakeMinSpace, value, false);

                if (!value && MapMetaData != null)
                {
                    // Only the Length column is checked; StartIndex, EndIndex and ExtraLength must
                    // also exist, and AddNewColumnsToCurrentMap adds ExtraLength when it is
                    // missing.
                    if (MapMetaData.Columns.Contains(eMapColumns.Length.ToString()))
                    {
                        foreach (DataRow row in MapMetaData.Rows)
                        {
                            object startIndex = row[eMapColumns.StartIndex.ToString()];
                            object endIndex = row[eMapColumns.EndIndex.ToString()];
                            object extraLength = row[eMapColumns.ExtraLength.ToString()];
                            if (startIndex != DBNull.Value && endIndex != DBNull.Value && extraLength != DBNull.Value)
                            {
                                int start = int.Parse(startIndex.ToString());
                                int end = int.Parse(endIndex.ToString());
                                row[eMapColumns.Length.ToString()] = end - start + 1 + uint.Parse(extraLength.ToString());
                            }
                        }
                    }
                }
            }
        }

        // this method is called when we always load a mapping file (so one is used even if not through cboxasciimap)
        public void AddNewColumnsToCurrentMap(out bool outNoExtraLength)
        {
            // outNoExtraLength tells the caller that ExtraLength was created here. That column
            // gets no default, so existing rows hold DBNull until
            // ParseCurrentMapFromDefaultSurveyMap writes 0 into rows that have a StartIndex.
            outNoExtraLength = false;
            if (!MapMetaData.Columns.Contains(eMapColumns.ExtraLength.ToString()))
            {
                // backward compatibility where there wasn't an extra length column
                outNoExtraLength = true;
                MapMetaData.Columns.Add(eMapColumns.ExtraLength.ToString(), typeof(uint));
            }
            if (!MapMetaData.Columns.Contains(eMapColumns.FixedPosition.ToString()))
            {
                DataColumn col = new DataColumn(eMapColumns.FixedPosition.ToString(), typeof(bool));
                // With this default, rows already in the table read false, so the FixedPosition
                // count in the parse pass can bool.Parse every row.
                col.DefaultValue = false;
                MapMetaData.Columns.Add(col);
            }
            if (!MapMetaData.Columns.Contains(eMapColumns.AnswerCode.ToString()))
            {
                DataColumn column = new DataColumn(eMapColumns.AnswerCode.ToString());
                MapMetaData.Columns.Add(column);
                // Places AnswerCode right after AnswerID to keep the column order. If AnswerID is
                // missing, IndexOf returns -1 and the column moves to position 0.
                column.SetOrdinal(MapMetaData.Columns.IndexOf(eMapColumns.AnswerID.ToString()) + 1);
                // The loaded rows have no codes, so from now on keys leave codes out to stay
                // comparable.
                NeedToFillAnswerTopicCode = true;
            }
            if (!MapMetaData.Columns.Contains(eMapColumns.TopicCode.ToString()))
            {
                DataColumn column = new DataColumn(eMapColumns.TopicCode.ToString());
                MapMetaData.Columns.Add(column);
                column.SetOrdinal(MapMetaData.Columns.IndexOf(eMapColumns.TopicID.ToString()) + 1);
                NeedToFillAnswerTopicCode = true;
            }
            if (!MapMetaData.Columns.Contains(eMapColumns.IsOtherSpecifyTopic.ToString()))
            {
                DataColumn column = new DataColumn(eMapColumns.IsOtherSpecifyTopic.ToString());
                // Existing rows read "False", the same text a false flag prints as, so keys built
                // from these rows agree on this part with rows that hold a real value.
                column.DefaultValue = "False";
                MapMetaData.Columns.Add(column);
            }
        }

        // this is the main function for parsing the survey map. there are different levels of parsing required:
        // 1) add new internal columns.
        // 2) load mode according to version of loaded survey/map
        // 3) the algorithm to parse (that is also used when we're exporting)
        // 
        // In addition, there are specific levels when a variable is new and imported:
        // 1) changes in question/answer/topic text/etc'.
        // 2) changes in index
        // 3) finding new variables in the imported survey that does not exist in the loaded survey (MainForm.mSurveyDB)
        // 
        // we use GenerateTable() for creating new map without any questionnaire related columns..
        public DataTable ParseCurrentMapFromDefaultSurveyMap(eASCIIMapVariableMatchingMode inLoadMode, DataTable inDefaultMapData, DicOfList<string, DataRow> inDefaultRowsDic, out int outFixedRowsCount)
        {
            // Counts the map rows whose FixedPosition is true.
            outFixedRowsCount = 0;

            // result gets the default schema plus State and Comment; ImportRow below copies values
            // only into columns whose names it shares with the survey table.
            DataTable result = GenerateTable();
            // add extra rules for the current map: "Length" and "State"
            AddInternalColumns(ref result);
            // Runs on the loaded map each time, and it adds State without a check, so one loaded
            // table can go through this method only once.
            AddInternalColumns(ref mMapData);

            bool noExtraLength; // this is if the map file did not have extra length column as was added later..
            // Must run before the matching steps. It adds the AnswerCode, TopicCode and
            // IsOtherSpecifyTopic columns that GetVariableKey reads, and it sets
            // NeedToFillAnswerTopicCode before any key is built.
            AddNewColumnsToCurrentMap(out noExtraLength);

            // Comes before FindNewVaraiblesNotInCurrentMap because it copies IDs, codes and
            // variable names from single matches into the map rows. The QV_ keys built afterwards
            // then agree with the survey rows' keys.
            UpdateDeletedOrChangedVariablesInCurrentMap(inLoadMode, inDefaultRowsDic);

            List<DataRow> surveyRows = FindNewVaraiblesNotInCurrentMap(inDefaultMapData, inLoadMode, inDefaultRowsDic);
            foreach (DataRow row in surveyRows)
            {
                result.ImportRow(row);

                // A survey row whose QuestionID prints as "-1" is marked Excluded; every other row
                // is marked New.
                result.Rows[result.Rows.Count - 1][eMapColumns.State.ToString()] = (row[eMapColumns.QuestionID.ToString()].ToString() == "-1") ? eRowState.Excluded : eRowState.New;
            }

            // fill up "Length" and "FixedPosition"
            foreach (DataRow row in mMapData.Rows)
            {
                // Rows with no StartIndex (null prints as empty) get no Length and keep their
                // ExtraLength.
                if (!string.IsNullOrEmpty(row[eMapColumns.StartIndex.ToString()].ToString()))
                {
                    // calculate/set length
                    int startIndex = int.Parse(row[eMapColumns.StartIndex.ToString()].ToString());
                    int endIndex = int.Parse(row[eMapColumns.EndIndex.ToString()].ToString());
                    if (noExtraLength)
                    {
                        // Fills the DBNull left when ExtraLength was just created with 0, so the
                        // later Length recalculation in TakeMinimumSpace sees a value.
                        row[eMapColumns.ExtraLength.ToString()] = 0;
                    }
                    // Length here is the span alone, for example 10 to 14 gives 5; ExtraLength is
                    // not added in this step.
                    row[eMapColumns.Length.ToString().ToString()] = endIndex - startIndex + 1;
                }
                outFixedRowsCount += bool.Parse(row[eMapColumns.FixedPosition.ToString()].ToString()) != false ? 1 : 0;
            }
            return result;
        }

        // this importance of this function is that we can load a mapping file. this map might have a different wording or order (i.e. indexing)
        // now this new map we can give new wording and import of old data
        private void UpdateDeletedOrChangedVariablesInCurrentMap(eASCIIMapVariableMatchingMode inLoadMode, DicOfList<string, DataRow> inDefaultRowsDic)
        {
            // Rows with QuestionID -1 are skipped, so they keep their state and texts. The cast
            // unboxes directly, so QuestionID must hold a non-null int, as the typed column maps
            // in DesrializeData provide.
            foreach (DataRow row in mMapData.Rows)
            {
                if ((int)row[eMapColumns.QuestionID.ToString()] != -1)
                {
                    List<DataRow> list = null;
                    switch (inLoadMode)
                    {
                        case eASCIIMapVariableMatchingMode.ByQuestionIDThenVariableName:
                            // Lookups use the Q_ key, which leaves out the variable name, so a
                            // renamed variable still matches by IDs. The second key of a combined
                            // mode is tried only when the first finds nothing.
                            inDefaultRowsDic.TryGetValue(GetVariableKey(eASCIIMapVariableMatchingMode.ByQuestionID, false, row, true), out list);
                            if (list == null || list.Count == 0)
                            {
                                inDefaultRowsDic.TryGetValue(GetVariableKey(eASCIIMapVariableMatchingMode.ByVariableName, false, row, true), out list);
                            }
                            break;
                        case eASCIIMapVariableMatchingMode.ByVariableNameThenQuestionID:
                            inDefaultRowsDic.TryGetValue(GetVariableKey(eASCIIMapVariableMatchingMode.ByVariableName, false, row, true), out list);
                            if (list == null || list.Count == 0)
                            {
                                inDefaultRowsDic.TryGetValue(GetVariableKey(eASCIIMapVariableMatchingMode.ByQuestionID, false, row, true), out list);
                            }
                            break;
                        case eASCIIMapVariableMatchingMode.ByVariableName:
                            inDefaultRowsDic.TryGetValue(GetVariableKey(eASCIIMapVariableMatchingMode.ByVariableName, false, row, true), out list);
                            break;
                        case eASCIIMapVariableMatchingMode.ByQuestionID:
                        default:
                            inDefaultRowsDic.TryGetValue(GetVariableKey(eASCIIMapVariableMatchingMode.ByQuestionID, false, row, true), out list);
                            break;
                    }
                    if (list != null && list.Count > 0)
                    {
                        foreach (DataRow r in list)
                        {
                            // Texts, question index and question variable name are copied from
                            // every match in turn, so with several matches the last one's values
                            // remain.
                            row[eMapColumns.QuestionText.ToString()] = r[eMapColumns.QuestionText.ToString()];
                            row[eMapColumns.AnswerText.ToString()] = r[eMapColumns.AnswerText.ToString()];
                            row[eMapColumns.TopicText.ToString()] = r[eMapColumns.TopicText.ToString()];
                            row[eMapColumns.QuestionIndex.ToString()] = r[eMapColumns.QuestionIndex.ToString()];
                            row[eMapColumns.QuestionVariableName.ToString()] = r[eMapColumns.QuestionVariableName.ToString()];
                            // IDs, codes and the variable name are taken only from a single match,
                            // since several matches give no single source for them.
                            if (list.Count == 1)
                            {
                                row[eMapColumns.VariableName.ToString()] = r[eMapColumns.VariableName.ToString()];
                                row[eMapColumns.QuestionID.ToString()] = r[eMapColumns.QuestionID.ToString()];
                                row[eMapColumns.AnswerID.ToString()] = r[eMapColumns.AnswerID.ToString()];
                                row[eMapColumns.TopicID.ToString()] = r[eMapColumns.TopicID.ToString()];
                                row[eMapColumns.AnswerCode.ToString()] = r[eMapColumns.AnswerCode.ToString()];
                                row[eMapColumns.TopicCode.ToString()] = r[eMapColumns.TopicCode.ToString()];
                            }
                        }
                    }
                    else
                    {
                        // An unmatched row stays in the table, marked Deleted with this comment,
                        // so the caller can show it.
                        row[eMapColumns.Comment.ToString()] = "Variable Does not exist in current survey";
                        row[eMapColumns.State.ToString()] = eRowState.Deleted;
                    }
                }
            }
        }

        public string SerializeData(bool inWithData = true)
        {
            // Writes the property format when the schema flag is set, or when only settings and
            // columns are wanted. The legacy JSON text is produced only for a map without the flag
            // when data is requested.
            if (mHasSchemaVersion || !inWithData)
            {
                if (inWithData)
                {
                    // Reads MapMetaData into a binary table named "Data". Its bytes go through
                    // GZipHelper.CompressToBase64 so the Data slot holds text.
                    BinTable.BinTable b = BinTable.BinTable.Create(MapMetaData.CreateDataReader(), "Data");

                    Data = GZipHelper.CompressToBase64(b.GetData());
                    UseBinData = true;
                }

                StringBuilder strb = new StringBuilder();
                // The Settings slot must be filled before mProperties is turned into text; the
                // return value carries only what the slots hold at that point.
                Settings = mSettings.ToString();

                if (OrderedColMetaData != null)
                {
                    for (int j = 0; j < OrderedColMetaData.Length; j++)
                    {
                        KeyValuePair<string, string> kvp = OrderedColMetaData[j];
                        strb.Append(string.Format("{{\"{0}\":\"{1}\"}}{2}", kvp.Key, kvp.Value, (j != OrderedColMetaData.Length - 1) ? "," : ""));
                    }
                }
                // When inWithData is false the Data slot keeps whatever it held before, and only
                // Settings and Columns are refreshed.
                Columns = strb.ToString();
                if (inWithData)
                {
                    UseBinData = true;
                }
                return (mProperties.ToString());
            }
            else
            {
                return LegacySerializeData();
            }
        }

        public void DesrializeData(string inJson, bool inWithData = true)
        {
            // Replaces all stored properties with the parsed input, so fields not present in
            // inJson are lost rather than kept.
            mProperties = new ASCIIProperties(inJson);
            // Removes square brackets and lowercases True and False, so a settings value shaped
            // like LegacySerializeData's array reaches ASCIISettings as a bare list with lowercase
            // booleans.
            Settings = Settings.Replace("[", "").Replace("]", "").Replace("False", "false").Replace("True", "true");
            mSettings = new ASCIISettings(Settings);

            #region needs ex
            // Braces are removed and the text is split on commas. Each item is then cut at its
            // first colon, and the key drops the character just before the colon, which is its
            // closing quote. For example, "VariableName":"Variable Name" yields the key
            // VariableName and the value Variable Name. An item with no colon makes Substring
            // throw, and the empty catch skips that item.
            string[] splitColumns = Columns.Replace("{", "").Replace("}", "").Split(new string[] { ",", }, StringSplitOptions.RemoveEmptyEntries);
            List<KeyValuePair<string, string>> colums = new List<KeyValuePair<string, string>>();
            foreach (string col in splitColumns)
            {
                try
                {
                    int delimFound = col.IndexOf(":");
                    string key = col.Substring(0, delimFound - 1).Replace("\"", "");
                    string value = col.Substring(delimFound + 1).Replace("\"", "");

                    colums.Add(new KeyValuePair<string, string>(key, value));
                }
                catch { }
            }
            OrderedColMetaData = colums.ToArray();

            if (inWithData)
            {
                // The first reader only supplies column names and types; a fresh reader is taken
                // for the rows. Values are then set by column name.
                if (UseBinData)
                {
                    BinTable.BinTable b = BinTable.BinTable.Load(GZipHelper.DecompressFromBase64ToBytes(Data));
                    MapMetaData = new DataTable();

                    BinTable.BinTableDataReader reader = b.GetDataReader();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        MapMetaData.Columns.Add(reader.GetName(i), reader.GetFieldType(i));
                    }
                    reader = b.GetDataReader();

                    while (reader.Read())
                    {
                        DataRow row = MapMetaData.NewRow();
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            row[reader.GetName(i)] = reader.GetValue(i);
                        }
                        MapMetaData.Rows.Add(row);
                    }
                    // Marks the loaded rows as Unchanged, so later edits can be told apart from
                    // what was read.
                    MapMetaData.AcceptChanges();
                }
                else
                {
                    // JSON table path: the listed columns get explicit types. The int typing of
                    // QuestionID is what the cast in UpdateDeletedOrChangedVariablesInCurrentMap
                    // relies on.
                    MapMetaData = JsonUtils.DeSerializeTableLEGACY(Data, new Dictionary<string, Type>()
                {
                    { eMapColumns.StartIndex.ToString(), typeof(uint) },
                    { eMapColumns.EndIndex.ToString(), typeof(uint) },
                    { eMapColumns.QuestionID.ToString(), typeof(int) },
                    { eMapColumns.ExtraLength.ToString(), typeof(uint) },
                    { eMapColumns.FixedPosition.ToString(), typeof(bool) },
                });
                }
            }
            #endregion
        }

        /// <summary>
        /// Produces text of the form { "Settings": [{"TakeMinSpace":"True"}], "Columns": [caption
        /// pairs], "Data": table JSON }. Only TakeMinSpace is written; BinData is not part of this
        /// format.
        /// </summary>
        public string LegacySerializeData()
        {
            string strJson = string.Empty;
            StringBuilder strb = new StringBuilder();
            strb.Append("{ \"Settings\": [");
            if (Settings != null)
            {
                strb.Append(string.Format("{{\"{0}\":\"{1}\"}}", FixedFileMapMetaData.ASCIISettings.eMapSettings.TakeMinSpace, TakeMinimumSpace ? "True" : "False"));
            }
            strb.Append("], \"Columns\": [");
            if (OrderedColMetaData != null)
            {
                for (int j = 0; j < OrderedColMetaData.Length; j++)
                {
                    KeyValuePair<string, string> kvp = OrderedColMetaData[j];
                    strb.Append(string.Format("{{\"{0}\":\"{1}\"}}{2}", kvp.Key, kvp.Value, (j != OrderedColMetaData.Length - 1) ? "," : ""));
                }
            }
            strb.Append("], \"Data\": ");
            strb.Append(JsonUtils.SerializeTableLEGACY(this.MapMetaData));
            strb.Append("}");
            strJson = strb.ToString();
            return strJson;
        }

        /// <summary>
        /// Parses the text LegacySerializeData writes by position. The settings section is
        /// recognised only by the exact text "Settings": [ with that single space. Its bounds are
        /// the first [ and the first ] in the whole input.
        /// </summary>
        public void LegacyDesrializeData(string inJson)
        {
            int startIndx, endIndx;

            // Settings
            if (inJson.Contains("\"Settings\": ["))
            {
                startIndx = inJson.IndexOf("[");
                endIndx = inJson.IndexOf("]");

                // Setting { "TakeMinSpace": "Bool" }
                foreach (string setting in inJson.Substring(startIndx + 1, endIndx - startIndx - 1).Replace("{", "").Replace("}", "").Split(new string[] { ",", }, StringSplitOptions.RemoveEmptyEntries))
                {
                    try
                    {
                        int delimFound = setting.IndexOf(":");
                        string key = setting.Substring(0, delimFound - 1).Replace("\"", "");
                        string value = setting.Substring(delimFound + 1).Replace("\"", "");

                        FixedFileMapMetaData.ASCIISettings.eMapSettings setEumKey;
                        bool setBoolValue;
                        // A key that is not an eMapSettings name, or a value bool.TryParse
                        // rejects, is ignored. TakeMinSpace goes through the TakeMinimumSpace
                        // setter, which acts on whatever MapMetaData holds before the new table is
                        // loaded below.
                        if (Enum.TryParse<FixedFileMapMetaData.ASCIISettings.eMapSettings>(key, out setEumKey) && bool.TryParse(value, out setBoolValue))
                        {
                            switch (setEumKey)
                            {
                                case FixedFileMapMetaData.ASCIISettings.eMapSettings.TakeMinSpace:
                                    TakeMinimumSpace = setBoolValue;
                                    break;
                            }
                        }
                    }
                    catch { }
                }
                // Keeps only the text after the settings array, so the next [ ... ] found is the
                // Columns array.
                inJson = inJson.Substring(endIndx + 1, inJson.Length - endIndx - 1);
            }

            // Without a settings section the first bracket pair in the whole input is taken as the
            // Columns array.
            startIndx = inJson.IndexOf("[");
            endIndx = inJson.IndexOf("]");

            string[] splitColumns = inJson.Substring(startIndx + 1, endIndx - startIndx - 1).Replace("{", "").Replace("}", "").Split(new string[] { ",", }, StringSplitOptions.RemoveEmptyEntries);
            List<KeyValuePair<string, string>> colums = new List<KeyValuePair<string, string>>();

            foreach (string col in splitColumns)
            {
                try
                {
                    int delimFound = col.IndexOf(":");
                    string key = col.Substring(0, delimFound - 1).Replace("\"", "");
                    string value = col.Substring(delimFound + 1).Replace("\"", "");

                    colums.Add(new KeyValuePair<string, string>(key, value));
                }
                catch { }
            }
            OrderedColMetaData = colums.ToArray();

            // assuming all of these columns are within table. Don't want to send it to properties since order matters to the user.
            startIndx = inJson.IndexOf("[", endIndx + 1);
            // Takes everything from the data's opening bracket up to, but not including, the last
            // character, which is the closing brace of the whole object; for example ..."Data": [
            // ... ]} yields [ ... ].
            string data = inJson.Substring(startIndx, (inJson.Length - startIndx) - 1);
            MapMetaData = JsonUtils.DeSerializeTableLEGACY(data, new Dictionary<string, Type>()
            {
                { eMapColumns.StartIndex.ToString(), typeof(uint) },
                { eMapColumns.EndIndex.ToString(), typeof(uint) },
                { eMapColumns.QuestionID.ToString(), typeof(int) },
                { eMapColumns.ExtraLength.ToString(), typeof(uint) },
                { eMapColumns.FixedPosition.ToString(), typeof(bool) },
            });
        }

        #region SubClasses + Enums

        /// <summary>
        /// Member names are used through ToString as DataTable column names and as key parts, so
        /// renaming a member changes the column names in saved maps and in every matching key.
        /// </summary>
        public enum eMapColumns
        {
            [Description("Variable name")]
            VariableName,
            [Description("Start Index in the file that the data will appear at")]
            StartIndex,
            [Description("End Index in the file that the data will appear at")]
            EndIndex,
            [Description("Text of the question, according to the chosen language during the export")]
            QuestionText,
            [Description("Running index of the question in the survey script")]
            QuestionIndex,
            [Description("Type of question (Open ended, Numeric etc..)")]
            QuestionType,
            [Description("Text of the answer,  according to the chosen language during the export")]
            AnswerText,
            [Description("Text of the Grid Topic name,  according to the chosen language during the export")]
            TopicText,
            [Description("Is this answer an “Other Specify” answer")]
            IsOtherSpecify,
            [Description("The loop iteration number")]
            IterationNumber,
            [Description("")]
            IterationValue,
            [Description("")]
            QuestionID,
            [Description("")]
            AnswerID,
            [Description("")]
            TopicID,
            [Description("Question variable name")]
            QuestionVariableName,
            [Description("Minimum range in case of a numeric code")]
            RangeMin,
            [Description("Maximum range in case of a numeric code")]
            RangeMax,
            EachAnswerDifVar,
            /// <summary>
            /// Length, State, Comment and ExtraLength are internal columns: AddInternalColumns and
            /// AddNewColumnsToCurrentMap add them, and the parse pass fills them.
            /// </summary>
            Length,
            State,
            Comment,
            ExtraLength,
            [Description("Fixed Position")]
            FixedPosition,
            AnswerCode,
            TopicCode,
            [Description("Is this topic an “Other Specify” topic")]
            IsOtherSpecifyTopic,
        }

        /// <summary>
        /// Values of the State column: None is the default, the parse pass sets New or Excluded on
        /// imported survey rows, and it sets Deleted on map rows left without a match.
        /// </summary>
        public enum eRowState
        {
            None,
            New,
            Deleted,
            Excluded,
        }

        /// <summary>
        /// Selects which keys pair map rows with survey rows. ByQuestionID is also the default
        /// branch of every switch on this enum. In the combined modes the second key is a fallback
        /// when updating rows, but both keys are applied when finding new rows.
        /// </summary>
        public enum eASCIIMapVariableMatchingMode
        {
            // check by:
            [Description("By Matching Question (Default)")]
            ByQuestionID,
            [Description("By Matching Variable Name")]
            ByVariableName,
            [Description("By Matching Question then Variable Name")]
            ByQuestionIDThenVariableName,
            [Description("By Variable Name then Matching Question")]
            ByVariableNameThenQuestionID,
        }

        /// <summary>
        /// Holds the Settings, Columns and Data strings of a serialized map. The constructor hands
        /// inValues to the base and then sets mWithFieldName to false.
        /// </summary>
        public class ASCIIProperties : InternalPropsColumn
        {
            public ASCIIProperties(string inValues)
                : base(inValues)
            {
                this.mWithFieldName = false;
            }

            /// <summary>
            /// Reports string for the three eProperties members. For any other enum value it falls
            /// back to the ValueType of the CustomField found for it, or null when none is found.
            /// </summary>
            public override Type GetColumnType<TEnum>(TEnum inColumnEnum)
            {
                Type ret = null;

                if (inColumnEnum.GetType().IsEnum)
                {
                    Enum inEnum = inColumnEnum as Enum;

                    if (inColumnEnum is FixedFileMapMetaData.ASCIIProperties.eProperties)
                    {
                        FixedFileMapMetaData.ASCIIProperties.eProperties columnVal = (FixedFileMapMetaData.ASCIIProperties.eProperties)inEnum;
                        switch (columnVal)
                        {
                            case FixedFileMapMetaData.ASCIIProperties.eProperties.Settings:
                            case FixedFileMapMetaData.ASCIIProperties.eProperties.Columns:
                            case FixedFileMapMetaData.ASCIIProperties.eProperties.Data:
                                ret = typeof(string);
                                break;
                            default:
                                break;
                        }
                    }

                    if (ret == null)
                    {
                        CustomField col = CustomField.Get<CustomField>(inEnum);
                        if (col != null)
                        {
                            ret = col.ValueType;
                        }
                    }
                }
                else
                {
                    // Reached only when the generic argument is not an enum type.
                    throw new Exception("Unsupported Type!");
                }

                return ret;

            }

            #region Survey Properties Enumator

            public enum eProperties
            {
                Settings,
                Columns,
                Data
            }

            #endregion

        }

        /// <summary>
        /// Same pattern as ASCIIProperties, for the map settings; both known settings are typed as
        /// bool.
        /// </summary>
        public class ASCIISettings : InternalPropsColumn
        {
            public ASCIISettings(string inValues)
                : base(inValues)
            {
                this.mWithFieldName = false;
            }

            public override Type GetColumnType<TEnum>(TEnum inColumnEnum)
            {
                Type ret = null;

                if (inColumnEnum.GetType().IsEnum)
                {
                    Enum inEnum = inColumnEnum as Enum;

                    if (inColumnEnum is FixedFileMapMetaData.ASCIISettings.eMapSettings)
                    {
                        FixedFileMapMetaData.ASCIISettings.eMapSettings columnVal = (FixedFileMapMetaData.ASCIISettings.eMapSettings)inEnum;
                        switch (columnVal)
                        {
                            case FixedFileMapMetaData.ASCIISettings.eMapSettings.TakeMinSpace:
                            case FixedFileMapMetaData.ASCIISettings.eMapSettings.BinData:
                                ret = typeof(bool);
                                break;
                            default:
                                break;
                        }
                    }


                    if (ret == null)
                    {
                        CustomField col = CustomField.Get<CustomField>(inEnum);
                        if (col != null)
                        {
                            ret = col.ValueType;
                        }
                    }
                }
                else
                {
                    throw new Exception("Unsupported Type!");
                }

                return ret;

            }

            /// <summary>
            /// TakeMinSpace is written by name in LegacySerializeData and matched with
            /// Enum.TryParse in LegacyDesrializeData, so its name is part of the legacy text
            /// format.
            /// </summary>
            public enum eMapSettings
            {
                TakeMinSpace,
                BinData,
            }
        }


        #endregion
    }
}
