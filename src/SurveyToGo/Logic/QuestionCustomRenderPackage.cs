/*
 * Holds a question's custom render package settings and converts them to and from a JSON string.
 * QuestionCustomRenderPackage is built either from stored JSON or from a package definition, and
 * ToString writes the same PackageID, Publisher, Name, Info and QuestionPackageInfo keys that the
 * JSON constructor reads back. CustomRenderPackageInfo carries the entry function name.
 * QuestionCustomRenderPackageInfo keeps the package parameters as name-value tuples keyed by name,
 * which callers can reset to a given set or overwrite one at a time.
 */
using System.Collections.Generic;
using System.Net20;

using SurveyToGo.Json;

namespace SurveyToGo.Logic
{
    public class QuestionCustomRenderPackage
    {
        #region Constructors
        /// <summary>
        /// Stays true unless a constructor actually read data; while true, ToString returns an
        /// empty string instead of JSON.
        /// </summary>
        private bool mEmpty = true;

        /// <summary>
        /// Default state used by the JSON constructor: ID -1 marks no package, the strings are
        /// empty, and both info objects are built from null, giving an empty entry function and no
        /// parameters.
        /// </summary>
        private QuestionCustomRenderPackage()
        {
            this.ID = -1;
            this.Publisher = string.Empty;
            this.Name = string.Empty;
            this.Info = new CustomRenderPackageInfo((JObject)null);
            this.QuestionPackageInfo = new QuestionCustomRenderPackageInfo((JObject)null);
        }

        public QuestionCustomRenderPackage(string inJSON) : this()
        {
            // A null or empty string keeps these defaults and leaves the package empty, so
            // ToString returns "" and the round trip stays empty.
            if (!string.IsNullOrEmpty(inJSON))
            {
                mEmpty = false;

                JsonParser parser = new JsonParser();
                JObject jQuestion = parser.Parse(inJSON);

                // PackageID is optional; without it ID stays -1.
                if (jQuestion.HasPropertyValue("PackageID"))
                {
                    this.ID = (int)jQuestion.GetNumber("PackageID");
                }

                this.Publisher = jQuestion.GetString("Publisher");
                this.Name = jQuestion.GetString("Name");
                // If GetObject returns null, the info constructors fall back to an empty entry
                // function and an empty parameter list.
                this.Info = new CustomRenderPackageInfo(jQuestion.GetObject("Info"));
                this.QuestionPackageInfo = new QuestionCustomRenderPackageInfo(jQuestion.GetObject("QuestionPackageInfo"));
            }
        }

        /// <summary>
        /// Copies a package definition; it does not chain to the private constructor, so every
        /// property is set here, and the package always counts as non-empty.
        /// </summary>
        public QuestionCustomRenderPackage(ICustomRenderPackage inPackage)
        {
            mEmpty = false;

            this.ID = inPackage.ID;
            this.Publisher = inPackage.Publisher;
            this.Name = inPackage.Name;
            this.Info = new CustomRenderPackageInfo(inPackage.Info);
            // The question's parameters start from the package's DefaultParams, through the
            // interface overload of the constructor.
            this.QuestionPackageInfo = new QuestionCustomRenderPackageInfo(inPackage.Info);
        }
        #endregion

        public int ID { get; private set; }
        public string Publisher { get; private set; }
        public string Name { get; private set; }
        public CustomRenderPackageInfo Info { get; private set; }
        public QuestionCustomRenderPackageInfo QuestionPackageInfo { get; private set; }

        public override string ToString()
        {
            string retVal = string.Empty;

            // Writes the same keys the JSON constructor reads, so feeding this output back into
            // that constructor restores the ID, names, entry function and parameters.
            if (!mEmpty)
            {
                JObject jParams = new JObject();
                jParams.Set("PackageID", this.ID);
                jParams.Set("Publisher", this.Publisher);
                jParams.Set("Name", this.Name);
                jParams.Set("Info", this.Info.ToJSON());
                jParams.Set("QuestionPackageInfo", this.QuestionPackageInfo.ToJSON());
                retVal = jParams.ToString();
            }

            return retVal;
        }
    }

    public class CustomRenderPackageInfo
    {
        #region Constructors
        /// <summary>
        /// A null object, such as a missing "Info" entry, leaves EntryFunction as an empty string
        /// rather than null.
        /// </summary>
        public CustomRenderPackageInfo(JObject inObject)
        {
            this.EntryFunction = string.Empty;

            if (inObject != null)
            {
                this.EntryFunction = inObject.GetString("EntryFunction");
            }
        }

        public CustomRenderPackageInfo(ICustomRenderPackageInfo inInfo)
        {
            this.EntryFunction = inInfo.EntryFunction;
        }
        #endregion

        #region Properties
        public string EntryFunction { get; private set; }
        #endregion

        public JObject ToJSON()
        {
            JObject jInfo = new JObject();
            jInfo.Set("EntryFunction", this.EntryFunction);
            return jInfo;
        }
    }

    public class QuestionCustomRenderPackageInfo
    {
        /// <summary>
        /// Keyed by parameter name; each value is the tuple whose Item1 was used as its key.
        /// </summary>
        public Dictionary<string, Tuple20<string, object>> Properties { get; private set; }

        /// <summary>
        /// Replaces all parameters with the given list. The tuple objects are stored as passed, not
        /// copied. A repeated name makes Dictionary.Add throw after the earlier entries were
        /// already added.
        /// </summary>
        public void RevertCustomRenderPackageParams(Tuple20<string, object>[] inPackageParams)
        {
            this.Properties.Clear();

            foreach (Tuple20<string, object> tuple in inPackageParams)
            {
                this.Properties.Add(tuple.Item1, tuple);
            }
        }

        /// <summary>
        /// Overwrites the value of a known parameter in place. A name not in the dictionary is
        /// ignored, so new parameters cannot be added this way.
        /// </summary>
        public void SetCustomRenderPackageParam(Tuple20<string, object> inParam)
        {
            if (this.Properties.ContainsKey(inParam.Item1))
            {
                this.Properties[inParam.Item1].Item2 = inParam.Item2;
            }
        }

        #region Constructors
        public QuestionCustomRenderPackageInfo(ICustomRenderPackageInfo inInfo)
        {
            this.Properties = new Dictionary<string, Tuple20<string, object>>();
            this.RevertCustomRenderPackageParams(inInfo.DefaultParams);
        }

        /// <summary>
        /// Reads the "Parameters" array written by ToJSON, one Name/Value object per parameter. A
        /// null object gives an empty dictionary, and duplicate names make Add throw.
        /// </summary>
        public QuestionCustomRenderPackageInfo(JObject inObject)
        {
            this.Properties = new Dictionary<string, Tuple20<string, object>>();

            if (inObject != null)
            {
                JArray jList = inObject.GetArray("Parameters");
                foreach (JObject jTuple in jList.Elements)
                {
                    Tuple20<string, object> tuple = new Tuple20<string, object>(jTuple.GetString("Name"), jTuple.GetPropertyValueAsObject("Value"));
                    this.Properties.Add(tuple.Item1, tuple);
                }
            }
        }
        #endregion

        /// <summary>
        /// Emits a "Parameters" array of Name/Value objects, the shape the JObject constructor
        /// reads back.
        /// </summary>
        public JObject ToJSON()
        {
            JObject jParams = new JObject();

            if (this.Properties != null)
            {
                JArray jList = new JArray();
                foreach (Tuple20<string, object> tuple in this.Properties.Values)
                {
                    JObject jTuple = new JObject();
                    jTuple.Set("Name", tuple.Item1);
                    jTuple.Set("Value", tuple.Item2);
                    jList.Elements.Add(jTuple);
                }

                jParams.Set("Parameters", jList);
            }

            return jParams;
        }
    }
}
