/*
 * Caches user-defined property sets for the survey, its questions, and those questions' answers
 * and topics. Each set is keyed by a string built from the item type, question index, answer or
 * topic index and an optional iteration value. The GetProperty methods return a cached set or
 * create one on demand; question, answer and topic sets are created only when the engine can
 * resolve the target, while the survey set is created every time it is missing. Each set is a
 * VariableInfoExt that reads its own stored values first and otherwise falls back to the
 * properties defined on the matching survey element. FromXmlElement replaces the whole cache from
 * EPS elements of the form that ToXMLElement writes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SurveyToGo.Logic;
using SurveyToGo.UserLogic.Interfaces;
using System.Xml;

namespace SurveyToGo.ExecuteEngines
{
    /// <summary>
    /// Class for managing user-defined properties for Questions/answers/topics/surveys etc 
    /// Goes beyond that generic Variable class by providing some lookups for questions and such
    /// </summary>
    public class ExecuteProperties
    {
        /// <summary>
        /// The numeric values are written into key strings and parsed back with Convert.ToInt32, so
        /// renumbering them would change the meaning of keys already saved in XML.
        /// </summary>
        public enum ePropertyType { Question = 0, Topic=1, Answer=2, Survey=3 };

        public class ExecutePropertiesKey
        {
            /// <summary>
            /// Parses the string form produced by ToString, e.g. "2_5_3_loop1" becomes Answer,
            /// question 5, answer 3, iteration "loop1". Fewer than three parts throws, and so does
            /// a non-numeric first, second or third part. A key written with a null iteration, such
            /// as "0_4_-1_", splits into four parts ending in an empty string, so IterationValue
            /// comes back as "" rather than null.
            /// </summary>
            public ExecutePropertiesKey(string inKey)
            {
                string[] parts = inKey.Split('_');
                Type = (ePropertyType)Convert.ToInt32(parts[0]);
                QuesIndex = Convert.ToInt32(parts[1]);
                AnswerOrTopicIndex = Convert.ToInt32(parts[2]);
                if (parts.Length == 4)
                    IterationValue = parts[3];
                else
                    IterationValue = null;
            }

            public ExecutePropertiesKey(ePropertyType inType, int inQuesIndex, int inAnswerOrTopicIndex, string inIterationValue)
            {
                Type = inType;
                QuesIndex = inQuesIndex;
                AnswerOrTopicIndex = inAnswerOrTopicIndex;
                IterationValue = inIterationValue;
            }

            /// <summary>
            /// Always writes four parts even when IterationValue is null, e.g. the survey key is
            /// "3_-1_-1_". The cache compares keys only through this string.
            /// </summary>
            public override string ToString()
            {
                return string.Format("{0}_{1}_{2}_{3}", (int)Type, QuesIndex, AnswerOrTopicIndex, IterationValue);
            }

            public string IterationValue;
            public int QuesIndex;
            public int AnswerOrTopicIndex;
            public ePropertyType Type;
        }

        public class VariableInfoExt : VariableInfo
        {
            /// <summary>
            /// inKey is null when the object is created during XML loading; FromXmlElement assigns
            /// Key right after reading the values.
            /// </summary>
            public VariableInfoExt(ExecuteProperties inProperties, IDirty inDirty, ExecutePropertiesKey inKey)
                : base(inDirty)
            {                
                mKey = inKey;
                mProperties = inProperties;
            }

            public ExecutePropertiesKey Key
            {
                get
                {
                    return mKey;
                }
                set
                {
                    mKey = value;
                }
            }

            /// <summary>
            /// Lookup order: a stored custom variable wins. Otherwise, a Survey key reads the
            /// survey's own properties, and any other key resolves the question by QuesIndex and
            /// reads the question, topic or answer properties according to Type. If nothing
            /// matches, the empty DVar from DVar.Create() is returned. IterationValue plays no part
            /// here, so every iteration of an item shares the same fallback values.
            /// </summary>
            public override DVar GetCustomVariable(string name)
            {
                DVar result = DVar.Create();
                if (HasCustomVariable(name))
                {
                    result = base.GetCustomVariable(name);
                }
                else if (mKey.Type == ePropertyType.Survey)
                {
                    if (mProperties.mEngine.GetLogicSurvey().Properties.Contains(name))
                    {
                        result = DVar.Create(mProperties.mEngine.GetLogicSurvey().Properties[name]);
                    }
                }
                else 
                {
                    // A question that can no longer be found leaves the result empty instead of
                    // failing.
                    Question question = mProperties.mEngine.GetQuestionByIdx(mKey.QuesIndex);
                    if (question != null)
                    {
                        switch (mKey.Type)
                        {
                            case ePropertyType.Question:
                                {
                                    if (question.Properties.Contains(name))
                                        result = DVar.Create(question.Properties[name]);
                                }
                                break;

                            case ePropertyType.Topic:
                                {
                                    Topic topic;
                                    // FindByIndex returns -1 when no topic has that index.
                                    if (question.Topics.FindByIndex(mKey.AnswerOrTopicIndex, out topic) != -1)
                                        if (topic.Properties.Contains(name))
                                            result = DVar.Create(topic.Properties[name]);
                                }
                                break;

                            case ePropertyType.Answer:
                                {
                                    Answer answer;
                                    // FindByIndex returns -1 when no answer has that index, which
                                    // also leaves the result empty.
                                    if (question.Answers.FindByIndex(mKey.AnswerOrTopicIndex, out answer) != -1)
                                        if (answer.Properties.Contains(name))
                                            result = DVar.Create(answer.Properties[name]);
                                }
                                break;
                        }
                    }
                }

                return result;
            }
            
            private ExecutePropertiesKey mKey;
            private ExecuteProperties mProperties;

        }

        /// <summary>
        /// The cache starts empty, and the same dirty provider is handed to every VariableInfoExt
        /// it creates.
        /// </summary>
        public ExecuteProperties(IDirty inDirtyProvider, ILogicProvider inEngine)
        {                        
            mEngine = inEngine;
            mDirtyProvider = inDirtyProvider;
            mProperties = new Dictionary<string, VariableInfo>();
        }

        /// <summary>
        /// The survey set uses a fixed key with -1 indices and a null iteration, so one shared
        /// instance is returned. It is created without any engine check, so this method never
        /// returns null.
        /// </summary>
        public IVariables GetPropertySurvey()
        {
            VariableInfo prop = null;
            ExecutePropertiesKey key = new ExecutePropertiesKey(ePropertyType.Survey, -1, -1, null);

            if (!mProperties.TryGetValue(key.ToString(), out prop))
            {
                prop = new VariableInfoExt(this, mDirtyProvider, key);
                mProperties[key.ToString()] = prop;
            }

            return prop;
        }

        /// <summary>
        /// Returns null when no cached set exists and the engine has no question at inQuesIdx.
        /// Different iteration values for the same question get separate sets.
        /// </summary>
        public IVariables GetPropertyQuestion(int inQuesIdx, string inIterationValue)
        {
            VariableInfo prop = null;
            ExecutePropertiesKey key = new ExecutePropertiesKey(ePropertyType.Question, inQuesIdx, -1, inIterationValue);

            if (!mProperties.TryGetValue(key.ToString(), out prop))
            {
                Question question = mEngine.GetQuestionByIdx(inQuesIdx);

                if (question != null)
                {
                    prop = new VariableInfoExt(this, mDirtyProvider, key);
                    mProperties[key.ToString()] = prop;
                }
            }

            return prop;
        }

        /// <summary>
        /// Creates a set only if both the question and the answer at inAnswerIdx resolve; otherwise
        /// it returns null.
        /// </summary>
        public IVariables GetPropertyAnswer(int inQuesIdx, int inAnswerIdx, string inIterationValue)
        {
            VariableInfo prop = null;
            ExecutePropertiesKey key = new ExecutePropertiesKey(ePropertyType.Answer, inQuesIdx, inAnswerIdx, inIterationValue);

            if (!mProperties.TryGetValue(key.ToString(), out prop))
            {
                Question question = mEngine.GetQuestionByIdx(inQuesIdx);                
                Answer answer;

                if (question != null && question.Answers.FindByIndex(inAnswerIdx, out answer) != -1)
                {
                    prop = new VariableInfoExt(this, mDirtyProvider, key);
                    mProperties[key.ToString()] = prop;
                }
            }

            return prop;
        }

        /// <summary>
        /// Creates a set only if both the question and the topic at inTopicIndex resolve; otherwise
        /// it returns null.
        /// </summary>
        public IVariables GetPropertyTopic(int inQuesIdx, int inTopicIndex, string inIterationValue)
        {
            VariableInfo prop = null;
            ExecutePropertiesKey key = new ExecutePropertiesKey(ePropertyType.Topic, inQuesIdx, inTopicIndex, inIterationValue);

            if (!mProperties.TryGetValue(key.ToString(), out prop))
            {
                Question question = mEngine.GetQuestionByIdx(inQuesIdx);
                Topic topic;
                
                if (question != null &&  question.Topics.FindByIndex(inTopicIndex, out topic) != -1)
                {
                    prop = new VariableInfoExt(this, mDirtyProvider, key);
                    mProperties[key.ToString()] = prop;
                }
            }

            return prop;
        }

        /// <summary>
        /// Clears the cache first, so any set absent from the XML is dropped. Only direct children
        /// named EPS are read, and within each one the last K and the last VI child win. An EPS
        /// missing either child is skipped. The K text becomes the dictionary key unchanged, which
        /// keeps it matching the ToString form the Get methods compute. Dictionary.Add throws if
        /// two EPS elements carry the same K text.
        /// </summary>
        public void FromXmlElement(XmlElement mainElement)
        {
            mProperties.Clear();

            XmlNodeList mainNodes = mainElement.ChildNodes;

            for (int x = 0; x < mainNodes.Count; x++)
            {
                if ((mainNodes[x].ParentNode == mainElement) &&
                   (mainNodes[x].Name == "EPS"))
                {
                    XmlElement elem = mainNodes[x] as XmlElement;

                    XmlNodeList nodes = elem.ChildNodes;
                    string key = string.Empty;
                    VariableInfoExt varinfo = null;

                    for (int n = 0; n < nodes.Count; n++)
                    {
                        if (nodes[n].ParentNode == elem)
                        {
                            if (nodes[n].Name == "K")
                            {
                                key = nodes[n].InnerText;
                            }
                            else if (nodes[n].Name == "VI")
                            {
                                varinfo = new VariableInfoExt(this, mDirtyProvider, null);
                                varinfo.FromXmlElement(nodes[n] as XmlElement);
                            }
                        }
                    }

                    if (key != string.Empty && varinfo != null)
                    {
                        varinfo.Key = new ExecutePropertiesKey(key);
                        mProperties.Add(key, varinfo);
                    }
                }
            }
        }

        /// <summary>
        /// Appends one EPS element per cached set to mainElem without clearing it first, in
        /// dictionary enumeration order. K holds the cache key string and VI holds the set's own
        /// serialization.
        /// </summary>
        public void ToXMLElement(XmlDocument document, XmlElement mainElem)
        {
            foreach (KeyValuePair<string, VariableInfo> pair in mProperties)
            {
                XmlElement elem = document.CreateElement("EPS");
                {
                    XmlElement key = document.CreateElement("K");
                    key.InnerText = pair.Key;
                    elem.AppendChild(key);

                    XmlElement vi = document.CreateElement("VI");
                    pair.Value.ToXMLElement(document, vi);
                    elem.AppendChild(vi);
                }
                mainElem.AppendChild(elem);
            }
        }

        /// <summary>
        /// Counts every cached set, including sets that hold no stored values.
        /// </summary>
        public int Count
        {
            get
            {
                return mProperties.Count;
            }
        }

        /// <summary>
        /// Keyed by ExecutePropertiesKey.ToString(), so lookups and XML round trips depend on that
        /// exact format.
        /// </summary>
        private Dictionary<string, VariableInfo> mProperties;
        /// <summary>
        /// VariableInfoExt instances read this engine through their owning ExecuteProperties to
        /// resolve fallback properties.
        /// </summary>
        private ILogicProvider mEngine;
        private IDirty mDirtyProvider;
    }
}
