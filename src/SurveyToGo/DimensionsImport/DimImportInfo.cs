/*
 * Holds the settings for importing one file, together with that file's bytes compressed by
 * GZipHelper into MDDFile, and turns them into and back from an XML string through GenSerializer.
 * The public fields carry the state, and the two sets marked XmlIgnore are built on first access
 * and then cached. CreateFromString can cut the MDDFile element out of the text before
 * deserializing, so the settings can be read without loading the file content.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using Lorbenix.GenericLib;
using System.Collections.Generic.Net20;
using SurveyToGo.Logic;

namespace SurveyToGo.DimensionsImport
{
    public class DimImportInfo
    {
        private DimImportInfo() { }

        /// <summary>
        /// 1024 * 1024 = 1,048,576 bytes; a file this size or larger is not loaded, and MDDFile
        /// stays null.
        /// </summary>
        const long kMaxFileLength = (1024 * 1024);
        public DimImportInfo(eImportFlags inImportFlags)
        {
            this.ImportFlags = inImportFlags;
        }

        /// <summary>
        /// Stores the path in every case, but reads the file only if it exists and is smaller than
        /// kMaxFileLength; otherwise MDDFile is left null.
        /// </summary>
        public DimImportInfo(string inFilePath, eImportFlags inImportFlags)
        {
            this.ImportFlags = inImportFlags;
            this.FilePath = inFilePath;
            FileInfo fi = new FileInfo(inFilePath);
            if (fi.Exists && (fi.Length < kMaxFileLength))
            {
                this.MDDFile = GZipHelper.Compress(File.ReadAllBytes(inFilePath));
            }
        }

        /// <summary>
        /// Decompresses MDDFile and writes the bytes to inFilePath, replacing any existing file.
        /// MDDFile must have been set, either by the path constructor or by deserializing with the
        /// element kept.
        /// </summary>
        public void WriteMDDScript(string inFilePath)
        {
            File.WriteAllBytes(inFilePath, GZipHelper.Decompress(this.MDDFile));
        }

        public string OCVersion = String.Empty;
        public string RoutingName = String.Empty;
        public string ContextName = String.Empty;

        public eImportFlags ImportFlags;
        public string FilePath;
        public byte[] MDDFile;
        public string DefaultLanguage;
        public string SecondaryLanguage;
        public string LimitPropertiesImportText;
        private HashSet20<string> mLimitPropertiesImport;
        private HashSet20<string> mAllowedLorbenixPropertiesImport;

        /// <summary>
        /// This is built once from LimitPropertiesImportText and cached, so later changes to the
        /// text are ignored. A null text throws. Entries are trimmed before they are checked and
        /// stored, so entries written as "a, b" carry no leading space.
        /// </summary>
        [XmlIgnore]
        public HashSet20<string> LimitPropertiesImport
        {
            get
            {
                if (this.mLimitPropertiesImport == null)
                {
                    this.mLimitPropertiesImport = new HashSet20<string>(StringComparer.InvariantCultureIgnoreCase);
                    string[] props = LimitPropertiesImportText.Split(',');
                    foreach (string prop in props)
                    {
                        if (!String.IsNullOrEmpty(prop.Trim()))
                        {
                            mLimitPropertiesImport.Add(prop.Trim());
                        }
                    }
                }
                return mLimitPropertiesImport;
            }
        }

        /// <summary>
        /// Built once as the case-insensitive union of the member names of four DimensionsLogic
        /// enums and then cached; a name that appears in several enums is stored once.
        /// </summary>
        [XmlIgnore]
        public HashSet20<string> AllowedLorbenixPropertiesImport
        {
            get
            {
                if (mAllowedLorbenixPropertiesImport == null)
                {
                    mAllowedLorbenixPropertiesImport = new HashSet20<string>(StringComparer.InvariantCultureIgnoreCase);
                    this.WhiteListEnum<DimensionsLogic.eDimProps_QuestionRuntime>();
                    this.WhiteListEnum<DimensionsLogic.eDimProps_AnswerRuntime>();
                    this.WhiteListEnum<DimensionsLogic.eDimProps_ImportQuestionProperties>();
                    this.WhiteListEnum<DimensionsLogic.eDimProps_QuestionInternal>();
                }
                return mAllowedLorbenixPropertiesImport;
            }
        }

        /// <summary>
        /// Adds each member name of T to the allowed set, which must already exist, so this is
        /// called only from the getter after the set is created.
        /// </summary>
        void WhiteListEnum<T>()
        {
            foreach (T val in Enum.GetValues(typeof(T)))
            {
                mAllowedLorbenixPropertiesImport.Add(val.ToString());
            }
        }

        public string Serialize()
        {
            string data = null;
            GenSerializer.SerializeObjectToString<DimImportInfo>(this, out data);
            return data;
        }

        /// <summary>
        /// By default, removes everything from the first "&lt;MDDFile&gt;" to just past the first
        /// "&lt;/MDDFile&gt;" before deserializing; 10 is the length of "&lt;/MDDFile&gt;". If
        /// either tag is missing, or inLoadMDDFile is true, the whole string is used. Any exception
        /// while deserializing gives null.
        /// </summary>
        public static DimImportInfo CreateFromString(string inString, bool inLoadMDDFile = false)
        {
            DimImportInfo result = null;
            int mddScriptStart = inString.IndexOf("<MDDFile>");
            int mddScriptEnd = inString.IndexOf("</MDDFile>");
            try
            {
                bool mustIgnoreMDDFile = ( mddScriptStart != -1 && mddScriptEnd != -1 && inLoadMDDFile==false);

                if (mustIgnoreMDDFile)
                {
                    GenSerializer.DeSerializeObjectFromString<DimImportInfo>(
                        inString.Substring(0, mddScriptStart) +
                        inString.Substring(mddScriptEnd + 10), out result);
                }
                else
                {
                    GenSerializer.DeSerializeObjectFromString<DimImportInfo>(inString, out result);
                }
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// same as CreateFromString but does not ignore the MDDFile
        /// </summary>
        public static DimImportInfo CreateFullFromString(string inString)
        {
            DimImportInfo result = null;
            GenSerializer.DeSerializeObjectFromString<DimImportInfo>(inString, out result);
            return result;
        }
    }
}
