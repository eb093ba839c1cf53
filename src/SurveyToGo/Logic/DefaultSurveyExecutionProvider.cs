/*
 * Stores a position-topics-on-image answer as a JSON string on SubjectAnswer.
 * PositionTopicsOnImageAnswer holds the total time, the order in which topics were displayed, and
 * one TopicOnImagePositioning per placed topic. Parse and ToJson convert between that object and
 * JSON, and LoadFromSubjectAnswer and Save wrap them for the SubjectAnswer field. The JSON keys
 * written by ToJson must match those read by Parse for a round trip to keep every value.
 */
using System.Collections.Generic;
using System.Text;

namespace SurveyToGo.Logic
{
    namespace QuestionAnswer {
        public class TopicOnImagePositioning
        {
            public int TopicID;
            public int X;
            public int Y;
            public long TimeToAnswer;
            public int PositionColor;
            public string RTit;
            public string PositionCode;
            /// <summary>
            /// -1 marks an unset value: ToJson leaves out RIdx when it is -1, and Parse leaves it
            /// at -1 when the key is absent.
            /// </summary>
            public int RIdx = -1;
        }

        public class PositionTopicsOnImageAnswer
        {
            public List<int> DisplayedTopicOrder = new List<int>();
            public List<TopicOnImagePositioning> Topics = new List<TopicOnImagePositioning>();
            public long TotalTimeOnQuestion;

            /// <summary>
            /// Reads the stored string; a null or empty value yields an empty answer.
            /// </summary>
            public static PositionTopicsOnImageAnswer LoadFromSubjectAnswer(SubjectAnswer inAnswer)
            {
                return Parse (inAnswer.PositionTopicsOnImageAnswer);
            }

            /// <summary>
            /// Null or empty input returns an answer with zero time and empty lists. Otherwise
            /// Time, Order and Topics are read without checking that they exist, and so are each
            /// topic's ID, X, Y, Time and Clr. RIdx, RTit and Code are read only when present.
            /// </summary>
            public static PositionTopicsOnImageAnswer Parse(string inJson)
            {
                PositionTopicsOnImageAnswer lAnswer = new PositionTopicsOnImageAnswer();
                if(inJson != null && inJson.Length > 0)
                {
                    SurveyToGo.Json.JsonParser lParser = new SurveyToGo.Json.JsonParser();
                    SurveyToGo.Json.JObject lRootObj = lParser.Parse(inJson);
                    lAnswer.TotalTimeOnQuestion = (long)lRootObj.GetNumber("Time");
                    SurveyToGo.Json.JArray lArray = lRootObj.GetArray("Order");
                    for(int i=0; i<lArray.Elements.Count; ++i)
                    {
                        int lPos = (int)(lArray.Elements[i] as SurveyToGo.Json.JNumber).Value;
                        lAnswer.DisplayedTopicOrder.Add(lPos);
                    }
                    lArray = lRootObj.GetArray("Topics");
                    for(int i=0; i<lArray.Elements.Count; ++i)
                    {
                        SurveyToGo.Json.JObject lTopicAnsObj = lArray.Elements[i] as SurveyToGo.Json.JObject;
                        TopicOnImagePositioning lTopicAns = new TopicOnImagePositioning();
                        lTopicAns.TopicID = (int)lTopicAnsObj.GetNumber("ID");
                        lTopicAns.X = (int)lTopicAnsObj.GetNumber("X");
                        lTopicAns.Y = (int)lTopicAnsObj.GetNumber("Y");
                        lTopicAns.TimeToAnswer = (long)lTopicAnsObj.GetNumber("Time");
                        lTopicAns.PositionColor = (int)lTopicAnsObj.GetNumber("Clr");
                        if(lTopicAnsObj.HasPropertyValue("RIdx"))
                        {
                            lTopicAns.RIdx = (int)lTopicAnsObj.GetNumber("RIdx");
                        }
                        if(lTopicAnsObj.HasPropertyValue("RTit"))
                        {
                            lTopicAns.RTit = lTopicAnsObj.GetString("RTit");
                        }
                        if(lTopicAnsObj.HasPropertyValue("Code"))
                        {
                            lTopicAns.PositionCode = lTopicAnsObj.GetString("Code");
                        }
                        lAnswer.Topics.Add(lTopicAns);
                    }
                }
                return lAnswer;
            }

            /// <summary>
            /// Overwrites the stored string with the whole current state; nothing is merged with
            /// the value already there.
            /// </summary>
            public void Save(SubjectAnswer inAnswer)
            {
                inAnswer.PositionTopicsOnImageAnswer = ToJson();
            }

            /// <summary>
            /// Example: a topic with RIdx -1, an empty RTit and a null Code writes only ID, X, Y,
            /// Time and Clr. After Parse it comes back with RIdx -1 and with RTit and Code null, so
            /// an empty RTit returns as null.
            /// </summary>
            public string ToJson()
            {
                SurveyToGo.Json.JObject lRootObj = new SurveyToGo.Json.JObject();
                lRootObj.Set("Time", this.TotalTimeOnQuestion);
                SurveyToGo.Json.JArray lArray = new SurveyToGo.Json.JArray();
                foreach(int n in this.DisplayedTopicOrder)
                {
                    lArray.Elements.Add(new SurveyToGo.Json.JNumber(n));
                }
                lRootObj.Set("Order", lArray);
                lArray = new SurveyToGo.Json.JArray();
                foreach (TopicOnImagePositioning lTopicAns in this.Topics)
                {
                    SurveyToGo.Json.JObject lTopicAnsObj = new SurveyToGo.Json.JObject();
                    lTopicAnsObj.Set("ID", lTopicAns.TopicID);
                    lTopicAnsObj.Set("X", lTopicAns.X);
                    lTopicAnsObj.Set("Y", lTopicAns.Y);
                    lTopicAnsObj.Set("Time", lTopicAns.TimeToAnswer);
                    lTopicAnsObj.Set("Clr", lTopicAns.PositionColor);
                    if(lTopicAns.RIdx != -1)
                    {
                        lTopicAnsObj.Set("RIdx", lTopicAns.RIdx);
                    }
                    if(!string.IsNullOrEmpty(lTopicAns.RTit))       // if valid then save.
                    {
                        lTopicAnsObj.Set("RTit", lTopicAns.RTit);
                    }
                    if(!string.IsNullOrEmpty(lTopicAns.PositionCode))       // if valid then save.
                    {
                        lTopicAnsObj.Set("Code", lTopicAns.PositionCode);
                    }
                    lArray.Elements.Add(lTopicAnsObj);
                }
                lRootObj.Set("Topics", lArray);
                return lRootObj.ToString();
            }
        }
    }
}
