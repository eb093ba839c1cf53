/*
 * Holds the data model of a compiled script. A script is a list of operations, each with an opcode
 * and operands. Around it sit label positions, named functions, pages, a category map and custom
 * actions, all grouped in DimScriptDocument. That document is serialized through XML attribute
 * names and the GenSerializer helper. Its lookup methods build private dictionaries from the
 * public lists the first time they are queried and never rebuild them, so the lists must be
 * complete before the first lookup. DimScriptHelper separately substitutes iteration codes into
 * column names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

using Lorbenix.GenericLib;

namespace SurveyToGo.Dimensions.Script
{
    /// <summary>
    /// Opcodes are grouped in numeric blocks starting at 1, 16, 32, 48, 64, 80 and 96.
    /// scCmpHasIntersection (52) sits numerically between scLogicalNot (51) and scLogicalImp (53),
    /// although it is declared after them.
    /// </summary>
    public enum eDimOpCode
    {
        //Operands are pushed to the stack.
        scPushNumeric = 1,
        scPushReal = 2,
        scPushLiteral = 3,
        scPushCategorical = 4,
        scPushBool = 5,
        scPushNull = 6,
        scPushEmpty = 7,
        scPushVariable = 8,
        scPushArrayElement = 9,

        //Arithmetics
        scOpAdd = 16,
        scOpSub = 17,
        scOpMul = 18,
        scOpDiv = 19,
        scOpMod = 20,
        scOpNeg = 21,
        scToString = 22,

        //Comparers
        scCmpEqual = 32,
        scCmpNotEqual = 33,
        scCmpGtr = 34,
        scCmpGtrEqual = 35,
        scCmpLess = 36,
        scCmpLessEqual = 37,
        scCmpLike = 38,
        scCmpIsNull = 39,
        scCmpIsNotNull = 40,

        //Logical
        scLogicalAnd = 48,
        scLogicalOr = 49,
        scLogicalXOr = 50,
        scLogicalNot = 51,
        scLogicalImp = 53,

        //Check that one (or more) items appear in both lists or both categories.
        scCmpHasIntersection = 52,

        //Functions and members

        scFunction = 64,
        scAssignVariable = 65,
        scAssignArrayElement = 66,
        scCallMethod = 67,
        scSetMember = 68,
        scGetMember = 69,
        scNew = 70,

        //Branching
        scBranch = 80,
        scBranchOnFalse = 81,
        scBranchOnTrue = 82,
        scBranchOnError = 83,

        //Labels
        scLabel = 96,

        //No operation
        scNop = 97
    }

    /// <summary>
    /// One executable step: what to do (OpCode), the values it works on (Operands), and the source
    /// line it came from, for reporting.
    /// </summary>
    interface IDimOperation
    {
        eDimOpCode OpCode{get;set;}

        IDimOperand[] Operands { get; set; }

        // Expression / New Statement 
        bool IsNewStatement { get; set; }

        // What was the source line in the source file.
        int Line { get;set; }
    }

    /// <summary>
    /// Adds Pos, the index of the operation in its script, which branch and label positions refer
    /// to.
    /// </summary>
    interface IDimScriptOp : IDimOperation
    {
        int Pos{get;set;}
    }

    /// <summary>
    /// An operand holds either a scalar Value or a nested Array of operands; ToString gives Value
    /// precedence when both are set.
    /// </summary>
    public interface IDimOperand
    {
        object Value { get; set; }

        IDimOperand[] Array { get; set; }
    }

    public class DimOperand : IDimOperand
    {
        #region IDimOperand Members

        // Sync with extraction code, Type.Get
        [XmlElement("V")]
        public object Value { get; set; }

        /// <summary>
        /// Serialized backing field for Array, so the XML holds concrete DimOperand elements.
        /// </summary>
        [XmlArray("Array")]
        [XmlArrayItem("DimOperand")]
        public DimOperand[] mArray { get; set; }
        [XmlIgnore]
        public IDimOperand[] Array { get { return mArray; } set { mArray = (DimOperand[])value; } }
        /// <summary>
        /// Renders a scalar as its own ToString and an array recursively in braces, so an array of
        /// operands 1 and 2 prints "{1, 2}". An operand with neither a value nor an array prints
        /// "&lt;Null Operand&gt;".
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            if (Value != null)
            {
                sb.Append(this.Value.ToString());
            }
            else if (this.Array != null)
            {
                bool isFirst = true;    // to determine the correct closure
                sb.Append("{");
                // The loop variable is typed DimOperand, so every nested element must be a
                // DimOperand.
                foreach (DimOperand d in this.Array)
                {
                    if (isFirst) isFirst = false;
                    else sb.Append(", ");

                    sb.Append( d.ToString() );
                }
                sb.Append("}");
            }
            else
            {
                sb.Append("<Null Operand>");
            }
            return sb.ToString();
        }
        #endregion

        #region constructors

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create instances while
        /// reading.
        /// </summary>
        public DimOperand()
        {
        }

        public DimOperand(object inValue)
        {
            this.Value = inValue;
        }
        #endregion
    }

    // A small and simple script operation.
    public class DimOperation : IDimOperation
    {
        #region IDimOperation Members

        // Expression / New Statement
        [XmlIgnore]
        public bool IsNewStatement { get; set; }

        // What was the source line in the source file.
        [XmlElement("Line")]
        public int Line { get; set; }

        //Sync with extraction code, Type.Get
        [XmlElement("Cd")]
        public eDimOpCode OpCode { get; set; }

        /// <summary>
        /// Serialized backing field for Operands. As with DimOperand.Array, the Operands setter
        /// casts, so it needs a DimOperand[] at runtime.
        /// </summary>
        [XmlElement("Opr")]
        public DimOperand[] mOperands { get;set;}
        [XmlIgnore]
        public IDimOperand[] Operands { get { return mOperands; } set { mOperands = (DimOperand[])value; } }
        #endregion

        /// <summary>
        /// Produces a debug dump such as "Op[scOpAdd]\t Line[3]". Each operand then follows on its
        /// own tab-indented line, or a marker says the operands are empty or null.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("Op[{0}]\t Line[{1}]", OpCode, Line);
            if (Operands != null)
            {
                if (Operands.Length == 0) sb.Append(" - empty Operands");
                else foreach (DimOperand d in Operands) sb.Append(string.Format("\n\t {0}",d.ToString()));
            }
            else sb.Append(" - Null Operands");
            return sb.ToString();
        }
    }

    /// <summary>
    /// The concrete operation type stored in DimScript.Operations, adding its execution position to
    /// the serialized operation.
    /// </summary>
    public class DimScriptOp : DimOperation, IDimScriptOp
    {
        //Position of the opcode to be executed
        public int Pos { get; set; }
    }

    /// <summary>
    /// One name/value pair of the category map; DimCategoryMapDoc indexes these pairs in both
    /// directions.
    /// </summary>
    public class DimCategoryMapItem
    {
        public string Name;
        public int Value;
    }

    /// <summary>
    /// A named sub. It inherits Operations and LabelPositions from DimScript, and its parameter and
    /// local variable names are kept as plain string arrays.
    /// </summary>
    public class DimFunction : DimScript
    {
        public string FunctionName;

        public string[] Parameters;

        public string[] Variables;

        /// <summary>
        /// Returns just the name, so the default string form of a function is its name.
        /// </summary>
        public override string ToString()
        {
            return this.FunctionName;
        }
    }

    public class CompoundLanguageText
    {
        [XmlAttribute("LI")]
        public int LangID;

        [XmlAttribute("T")]
        public string Text;

        [XmlAttribute("H")]
        public string TextHTML;
    }

    public class DimLabelPosition
    {
        [XmlAttribute("N")]
        public string Name;

        [XmlAttribute("P")]
        public int Position;

        /// <summary>
        /// Parameterless constructor kept for XmlSerializer.
        /// </summary>
        public DimLabelPosition() { }

        public DimLabelPosition(string inName, int inPosition)
        {
            this.Name = inName;
            this.Position = inPosition;
        }
    }

    public class DimCustomAction
    {
        [XmlAttribute("ID")]
        public int ID;

        [XmlAttribute("AF")]
        public string ActionFunction;

        [XmlAttribute("CF")]
        public string CheckFunction;
    }

    public class DimPage
    {
        public string Name;
        public List<string> Questions;

        [XmlArray("T")]
        [XmlArrayItem("CLT")]
        public List<CompoundLanguageText> Texts;

        /// <summary>
        /// Both lists start empty rather than null, so callers can add questions and texts at once.
        /// </summary>
        public DimPage()
        {
            Questions = new List<string>();
            Texts = new List<CompoundLanguageText>();
        }

        /// <summary>
        /// Chains to the parameterless constructor so the lists are also created when a name is
        /// given.
        /// </summary>
        public DimPage(string inName) : this()
        {
            this.Name = inName;
        }
    }

    public class DimScript
    {
        [XmlArrayItem("Ope")]
        public List<DimScriptOp> Operations;

        [XmlArray("LP")]
        [XmlArrayItem("P")]
        public List<DimLabelPosition> LabelPositions;

        /// <summary>
        /// Starts with empty lists so operations and labels can be appended directly.
        /// </summary>
        public DimScript()
        {
            this.Operations = new List<DimScriptOp>();
            this.LabelPositions = new List<DimLabelPosition>();
        }
    }

    /// <summary>
    /// The constructor initializes every list except MainScript, which stays null until assigned.
    /// MainScript must therefore be set before label lookups. The private dictionaries are not
    /// public, so XmlSerializer does not write them and a deserialized document rebuilds them on
    /// demand.
    /// </summary>
    public class DimScriptDocument
    {
        public DimScript MainScript { get; set; }

        //In .NET would be a property with get; set; in Java would be a member 
        public List<DimFunction> Subs { get; set; }

        public List<string> Questions { get; set; }

        public List<string> Chapters { get; set; }

        public List<string> Classes { get; set; }

        public List<DimPage> Pages { get; set; }

        //In .NET would be a property with get; set; in Java would be a member 
        public List<DimCategoryMapItem> CategoriesMap { get; set; }

        public List<DimCustomAction> CustomActions { get; set; }
        #region Optimizations
        /// <summary>Maps each sub name to sub</summary>
        private Dictionary<string, DimFunction> mFuncs;
        /// <summary>Maps each label name to its position</summary>
        private Dictionary<string, int> mLabelPositions;
        private Dictionary<int, DimCustomAction> mCustomActions;
        #endregion

        public DimScriptDocument()
        {
            this.Subs = new List<DimFunction>();

            this.CategoriesMap = new List<DimCategoryMapItem>();

            this.Questions = new List<string>();
            this.Chapters = new List<string>();
            this.Classes = new List<string>();
            this.Pages = new List<DimPage>();

            this.CustomActions = new List<DimCustomAction>();
        }

        /// <summary>
        /// Builds the function index if needed, then answers by case-insensitive name.
        /// </summary>
        public bool HasFunc(string inName)
        {
            this.InitFuncs();
            return this.mFuncs.ContainsKey(inName);
        }

        /// <summary>
        /// Appends only to Subs. If HasFunc or FindFunc has already run, the cached index is not
        /// updated and the new function cannot be found through them.
        /// </summary>
        public void AddFunction(DimFunction inFunc)
        {
            this.Subs.Add(inFunc);
        }

        /// <summary>
        /// Uses the dictionary indexer, so an unknown name throws KeyNotFoundException; check with
        /// HasFunc first when the name may be absent.
        /// </summary>
        public DimFunction FindFunc(string inName)
        {
            this.InitFuncs();
            return this.mFuncs[inName];
        }

        /// <summary>
        /// Indexes Subs case-insensitively by FunctionName. Dictionary.Add throws on a null name or
        /// on two names equal apart from case, so "Calc" and "CALC" cannot coexist.
        /// </summary>
        private void InitFuncs()
        {
            if (this.mFuncs == null)
            {
                this.mFuncs = new Dictionary<string, DimFunction>(StringComparer.InvariantCultureIgnoreCase);
                for (int i = 0; i < this.Subs.Count; i++)
                {
                    DimFunction sub = this.Subs[i];
                    mFuncs.Add(sub.FunctionName, sub);
                }
            }
        }

        /// <summary>
        /// Same pattern for MainScript's labels: a null MainScript throws, and duplicate label
        /// names throw ArgumentException.
        /// </summary>
        private void InitLabelPositions()
        {
            if (this.mLabelPositions == null)
            {
                this.mLabelPositions = new Dictionary<string, int>(StringComparer.InvariantCultureIgnoreCase);
                for (int i = 0; i < this.MainScript.LabelPositions.Count; i++)
                {
                    DimLabelPosition labelPos = this.MainScript.LabelPositions[i];
                    this.mLabelPositions.Add(labelPos.Name, labelPos.Position);
                }
            }
        }

        /// <summary>
        /// Uses indexer assignment instead of Add, so duplicate IDs do not throw and the later
        /// entry in CustomActions wins.
        /// </summary>
        private void InitCustomActions()
        {
            if (this.mCustomActions == null)
            {
                this.mCustomActions = new Dictionary<int,DimCustomAction>();
                for (int i = 0; i < this.CustomActions.Count; i++)
                {
                    DimCustomAction cusAction = this.CustomActions[i];
                    this.mCustomActions[cusAction.ID] = cusAction;
                }
            }
        }

        /// <summary>
        /// Returns false, with outPosition 0, when the label is unknown.
        /// </summary>
        public bool TryGetLabelPosition(string inLabel,out int outPosition)
        {
            this.InitLabelPositions();
            return this.mLabelPositions.TryGetValue(inLabel, out outPosition);
        }

        /// <summary>
        /// Returns false, with outValue null, when no custom action has that ID.
        /// </summary>
        public bool TryGetCustomAction(int inID, out DimCustomAction outValue)
        {
            this.InitCustomActions();
            return this.mCustomActions.TryGetValue(inID, out outValue);
        }

        /// <summary>
        /// Delegates to GenSerializer for compressed bytes; outLength is whatever length that call
        /// reports.
        /// </summary>
        public byte[] SerializeB(bool inUseSlimFormat, out int outLength)
        {
            byte[] bytes = null;

            GenSerializer.SerializeObjectToCompressedBytes<DimScriptDocument>(this, out bytes, out outLength);

            return bytes;
        }

        /// <summary>
        /// Serializes the whole document to a string through GenSerializer.
        /// </summary>
        public string SerializeS(bool inUseSlimFormat)
        {
            string encoded = null;
            GenSerializer.SerializeObjectToString<DimScriptDocument>(this, out encoded);

            return encoded;
        }

        /// <summary>
        /// The static counterpart of SerializeB, rebuilding a document from compressed bytes
        /// through GenSerializer.
        /// </summary>
        public static DimScriptDocument CreateFromCompressedBytes(byte[] inBytes)
        {
            DimScriptDocument script = null;
            GenSerializer.DeSerializeObjectFromCompressedBytes<DimScriptDocument>(inBytes, true, false, out script);
            return script;
        }

        // CategoriesMap accessors.
        public DimCategoryMapDoc CatMap
        {
            // Built once from CategoriesMap on first access and cached. Changes made to
            // CategoriesMap afterwards are not reflected, and Add on this object does not write
            // back to CategoriesMap.
            get
            {
                if (mMapDoc == null)
                    mMapDoc = new DimCategoryMapDoc(this);
                return mMapDoc;
            }
        }
        private DimCategoryMapDoc mMapDoc;
        /// <summary>
        /// Keeps the category pairs as parallel lists for index access and as two dictionaries for
        /// lookup by name or by value.
        /// </summary>
        public class DimCategoryMapDoc
        {
            public DimCategoryMapDoc(DimScriptDocument inDoc)
            {
                ItemName = new List<string>();
                ItemValue = new List<int>();
                NameToValue = new Dictionary<string, int>(StringComparer.InvariantCultureIgnoreCase);
                ValueToName = new Dictionary<int, string>();

                foreach (DimCategoryMapItem item in inDoc.CategoriesMap) 
                {
                    Add(item.Name, item.Value);
                }
            }

            public int Count { get { return this.ItemName.Count; } }

            /// <summary>
            /// The lists keep every pair in order, including duplicates, while the dictionaries
            /// keep the last one. For example, adding ("Red",1) then ("red",2) gives Count 2, name
            /// lookup "RED" gives 2, and value 1 still maps to "Red".
            /// </summary>
            public void Add(string inName, int inValue)
            {
                ItemName.Add(inName);
                ItemValue.Add(inValue);
                NameToValue[inName] = inValue;
                ValueToName[inValue] = inName;
            }

            /// <summary>
            /// Index accessors throw ArgumentOutOfRangeException outside 0..Count-1, and the
            /// lookups throw KeyNotFoundException for unknown keys.
            /// </summary>
            public string get_ItemName(int Index) { return ItemName[Index]; }
            public int get_ItemValue(int Index) { return ItemValue[Index]; }
            public int get_NameToValue(string Name) { return NameToValue[Name]; }
            public string get_ValueToName(int Value) { return ValueToName[Value]; }

            private List<string> ItemName;
            private List<int> ItemValue;
            private Dictionary<string, int> NameToValue;
            private Dictionary<int, string> ValueToName;
        }
    }

    public class DimScriptHelper
    {
        //Checks if the dimensions variable (should be a user input) name should be escaped.
        //Escaped variables can`t be compared using "==" thus should be skipped.
        private static readonly string[] kToEscape = new string[] { "as" };
        public static string FormatColumnIterations(string inColumn, string[] inIterationCode)
        {
            string column = inColumn;
            int iterationAmount = inIterationCode == null ? 0 : inIterationCode.Length;

            // Example: "A@_@ITER@_@B@_@ITER@_@C" splits into ["A","B","C"]. That gives 3-1 = 2
            // markers, which matches codes ["x","y"], so the result is "AxByC".
            string[] split = column.Split(new string[] { "@_@ITER@_@" }, StringSplitOptions.None);
            if (split.Length - 1 == iterationAmount)
            {
                column = split[0];
                for (int i = 1; i < split.Length; i++)
                {
                    column += inIterationCode[i - 1] + split[i];
                }
            }
            else
            {
                throw new Exception("Iter amount does not match variable name");
            }
            return column;
        }
    }
}
