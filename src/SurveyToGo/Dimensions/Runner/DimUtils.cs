/*
 * Provides static helpers for the script runner in four groups: choosing a method overload by
 * reflection, building signature strings, replacing brace tokens in question text, and mapping
 * question settings to a control type. FindMethod collects candidate methods by name from a type
 * and, when there is more than one, passes them to FindFunction. FindFunction drops candidates
 * whose parameter count cannot fit and compares the rest in pairs with PreferSignature, keeping
 * one best index and a list of tied indexes. Format finds tokens with GetDimReplacers, resolves
 * each one through question paths (GetQuesFromPath), iteration texts or response values, and puts
 * the runner-formatted value back into the text. The class holds only constants and works only on
 * its arguments.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel; // for ReadOnlyCollection
using System.Linq;
using System.Reflection;
using System.Reflection.Emit; // OpCodes
using System.Text;

using SurveyToGo.Dimensions.Runner.DimEnums;
using SurveyToGo.UserLogic.Interfaces;
using SurveyToGo.Logic;
#endregion

namespace SurveyToGo.Dimensions.Runner
{
    /// <summary>
    /// Static utility holder. Its only fields are the constants below, so no call depends on
    /// another having run first.
    /// </summary>
    internal static class DimUtils
    {
        #region Values

        /// <summary>
        /// These values work as bit flags so that PreferSignature can OR the per-argument results:
        /// FIRST_ARG (1) | SECOND_ARG (2) = AMBIGUOUS (3). EQUAL (0) leaves any earlier result
        /// unchanged.
        /// </summary>
        private const int PREFERENCE_EQUAL = 0;
        private const int PREFERENCE_FIRST_ARG = 1;
        private const int PREFERENCE_SECOND_ARG = 2;
        private const int PREFERENCE_AMBIGUOUS = 3;

        /// <summary>
        /// Conversion ranks compared in PreferSignature, where a lower value for the first
        /// signature's parameter makes that signature preferred. When both ranks equal
        /// CONVERSION_NONTRIVIAL, the choice falls to an assignability test.
        /// </summary>
        internal const sbyte CONVERSION_TRIVIAL = 1;
        internal const sbyte CONVERSION_NONTRIVIAL = 0;
        internal const sbyte CONVERSION_NONE = 99;

        #endregion

        #region ToString

        /// <summary>
        /// Renders a parameter list between the given delimiters, putting out, in and params
        /// prefixes before each type and name. For example, (int a, params string[] b) with '(' and
        /// ')' gives "(int a, params System.String[] b)". By-reference types are not arrays, so
        /// they fall through to FullName with its trailing &amp;.
        /// </summary>
        internal static string ToSignature(char parenOpen, ParameterInfo[] pi, char parenClose)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(parenOpen);
            for (int index = 0; index < pi.Length; ++index)
            {
                // The separator goes only before the second and later parameters, so an empty list
                // gives just the two delimiters.
                if (index > 0)
                {
                    sb.Append(", ");
                }

                if (pi[index].IsOut)
                {
                    sb.Append("out ");
                }

                if (pi[index].IsIn)
                {
                    sb.Append("in ");
                }

                // A params parameter is recognised by ParamArrayAttribute (see IsParams), not by
                // its array type. A plain array parameter therefore gets no prefix.
                if (IsParams(pi[index]))
                {
                    sb.Append("params ");
                }

                sb.Append(ToSignature(pi[index].ParameterType));
                sb.Append(" ");
                sb.Append(pi[index].Name);
            }
            sb.Append(parenClose);

            return sb.ToString();
        }

        /// <summary>
        /// Produces "return DeclaringType.Name(parameters)", for example "int My.Ns.Calc.Add(int a,
        /// int b)". FindFunction uses this form to list tied overloads when a call is ambiguous.
        /// </summary>
        internal static string ToSignature(MethodInfo mi)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(ToSignature(mi.ReturnType));
            sb.Append(" ");
            sb.Append(ToSignature(mi.DeclaringType));
            sb.Append(".");
            sb.Append(mi.Name);
            sb.Append(ToSignature('(', mi.GetParameters(), ')'));
            return sb.ToString();
        }

        /// <summary>
        /// Maps a fixed set of primitive types to their C# keywords. Types not listed, such as
        /// string or float, use FullName (for example System.String).
        /// </summary>
        internal static string ToSignature(Type type)
        {
            // Arrays recurse on the element type, then add one [] pair per dimension. For example,
            // int[,] has rank 2 and comes out as "int[][]".
            if (type.IsArray)
            {
                string s = ToSignature(type.GetElementType());
                for (int i = 0; i < type.GetArrayRank(); ++i)
                {
                    s += "[]";
                }

                return s;
            }
            if (type == typeof(short))
            {
                return "short";
            }
            if (type == typeof(ushort))
            {
                return "ushort";
            }
            if (type == typeof(int))
            {
                return "int";
            }
            if (type == typeof(uint))
            {
                return "uint";
            }
            if (type == typeof(ulong))
            {
                return "ulong";
            }
            if (type == typeof(long))
            {
                return "long";
            }
            if (type == typeof(void))
            {
                return "void";
            }
            if (type == typeof(bool))
            {
                return "bool";
            }
            if (type == typeof(double))
            {
                return "double";
            }
            if (type == typeof(decimal))
            {
                return "decimal";
            }
            if (type == typeof(object))
            {
                return "object";
            }
            return type.FullName;
        }

        #endregion

        #region PreferSignature

        /// <summary>
        /// Looking at two parameter signatures with respect to the given argument
        /// list, choose the one which is "more suited".
        /// </summary>
        /// <param name="args">The arguments being provided</param>
        /// <param name="sig1">The first signature</param>
        /// <param name="sig2">The second signature</param>
        /// <returns>One of the PREFERENCE_ constants listed in Values above</returns>
        private static int PreferSignature(object[] args, ParameterInfo[] sig1, ParameterInfo[] sig2)
        {
            // Starts at EQUAL and collects each differing argument position's preference by OR, so
            // the final value tells whether the positions agreed, pointed both ways, or never
            // differed.
            int better = PREFERENCE_EQUAL;
            bool isParams1 = IsParams(sig1);
            bool isParams2 = IsParams(sig2);

            // The element type of a trailing params array stands in for every argument at or past
            // the params slot. It is null when the signature has no params parameter.
            Type params1Type = isParams1 ? sig1[sig1.Length - 1].ParameterType.GetElementType() : null;
            Type params2Type = isParams2 ? sig2[sig2.Length - 1].ParameterType.GetElementType() : null;

            for (int index = 0; index < args.Length; ++index)
            {
                Type p1;
                Type p2;

                // Uses the declared parameter type while the index is inside the fixed part. For
                // (int a, params string[] b) with three arguments, index 0 maps to int and indexes
                // 1 and 2 map to string. A non-params signature shorter than the argument list
                // yields null here.
                if (sig1.Length > index && (!isParams1 || index < sig1.Length - 1))
                {
                    p1 = sig1[index].ParameterType;
                }
                else
                {
                    p1 = params1Type;
                }

                if (sig2.Length > index && (!isParams2 || index < sig2.Length - 1))
                {
                    p2 = sig2[index].ParameterType;
                }
                else
                {
                    p2 = params2Type;
                }

                // Positions where both signatures expect the same type add nothing to the
                // preference.
                if (p1 != p2)
                {
                    object arg = args[index];
                    int c1 = 0;
                    int c2 = 0;

                    int preference;
                    if (c1 < c2)
                    {
                        preference = PREFERENCE_FIRST_ARG;
                    }
                    else if (c1 > c2)
                    {
                        preference = PREFERENCE_SECOND_ARG;
                    }
                    else if (c1 == CONVERSION_NONTRIVIAL)
                    {
                        // With equal nontrivial ranks, the narrower type wins. If p1 = object and
                        // p2 = string, object accepts string, so the second signature is
                        // preferred. If neither type accepts the other, the position is ambiguous.
                        if (p1.IsAssignableFrom(p2))
                        {
                            preference = PREFERENCE_SECOND_ARG;
                        }
                        else if (p2.IsAssignableFrom(p1))
                        {
                            preference = PREFERENCE_FIRST_ARG;
                        }
                        else
                        {
                            preference = PREFERENCE_AMBIGUOUS;
                        }
                    }
                    else
                    {
                        // Equal ranks other than CONVERSION_NONTRIVIAL give no way to separate the
                        // two signatures.
                        preference = PREFERENCE_AMBIGUOUS;
                    }

                    // If one position favours the first signature (1) and another favours the
                    // second (2), the OR becomes 3. Repeated preferences in the same direction
                    // leave the value as it was.
                    better |= preference;

                    // Once the value is 3, OR with any of 0 to 3 keeps it at 3, so the remaining
                    // arguments cannot change the outcome.
                    if (better == PREFERENCE_AMBIGUOUS)
                    {
                        break;
                    }
                }
            }

            return better;
        }

        #endregion

        #region Functions (Find Method)

        /// <summary>
        /// Search for a method by name and arguments.
        /// </summary>
        /// <param name="inType">Type whose members are searched</param>
        /// <param name="inName">Name of the method to look for</param>
        /// <param name="inArgs">The arguments to be passed in an invocation of the method</param>
        /// <returns>The best match for the given name and arguments.</returns>
        public static MethodInfo FindMethod(Type inType, string inName, RunnerOperand[] inArgs)
        {
            MethodInfo defaultMethodBase = null;

            // The name match ignores case, so "add" finds "Add". Instance and static members,
            // public and non-public, are searched. FlattenHierarchy also brings in public and
            // protected static members of base types.
            MemberInfo[] members = inType.GetMember(inName, MemberTypes.Method, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.IgnoreCase | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy);

            // A single name match is returned without checking its parameters against the
            // arguments.
            if (members.Length == 1)
            {
                defaultMethodBase = (MethodInfo)members[0];
            }
            else
            {
                // The returned index refers to the same positions in members. No match, or a
                // FindFunction result of -1, makes the method return null.
                MethodBase[] methodsOrCtors = (MethodBase[])members;
                int index = FindFunction(methodsOrCtors, inArgs);
                if (index >= 0)
                {
                    defaultMethodBase = (MethodInfo)members[index];
                }
                else
                {
                    defaultMethodBase = null;
                }
            }

            return defaultMethodBase;
        }

        /// <summary>
        /// Chooses the best-fit method in the given array of methods.
        /// </summary>
        /// <param name="methodsOrCtors">A list of methodsOrCtors</param>
        /// <param name="args">The arguments to be passed in an invocation of the method</param>
        /// <returns>The index of the best-fit method</returns>
        internal static int FindFunction(MethodBase[] methodsOrCtors, RunnerOperand[] args)
        {
            // An empty candidate list returns -1. FindMethod turns this into a null method.
            if (methodsOrCtors.Length == 0)
            {
                return -1;
            }

            if (methodsOrCtors.Length == 1)
            {
                ParameterInfo[] signature = methodsOrCtors[0].GetParameters();
                int paramCount = signature.Length;
                // With one candidate, only the argument count matters, unless some parameter is
                // params. For example, (int a, int b) called with three arguments gives -1, while
                // (string s, params object[] rest) accepts any count.
                if (paramCount != args.Length && !IsParams(methodsOrCtors[0].GetParameters()))
                {
                    return -1;
                }

                paramCount = Math.Min(signature.Length, args.Length);
                for (int index = 0; index != paramCount; ++index)
                {
                    object arg = args[index];
                    Type parameterType;
                    Type argType;
                    if (IsParams(methodsOrCtors[0].GetParameters()) && index >= signature.Length - 1)
                    {
                        parameterType = signature[signature.Length - 1].ParameterType.GetElementType();
                        try
                        {
                            if(signature.Length == args.Length)
                                argType = arg.GetType();
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        parameterType = signature[index].ParameterType;
                    }
                }

                // Reached whenever the count test passed, so the lone candidate is chosen.
                return 0;
            }

            // find most specific method
            int bestIndex = -1;
            // Track which methodsOrCtors are no more specific than the one at curIdx.
            int[] worse = null;
            int worseCount = 0;
            // Each candidate goes through the same count filter as the single-candidate case. A
            // candidate that fails it never becomes best or tied.
            for (int i = 0; i < methodsOrCtors.Length; ++i)
            {
                MethodBase methodBase = methodsOrCtors[i];
                ParameterInfo[] parameters = methodBase.GetParameters();

                if (parameters.Length != args.Length && !IsParams(methodBase.GetParameters()))
                {
                    continue;
                }

                for (int paramIndex = 0; paramIndex < parameters.Length; ++paramIndex)
                {
                    Type type;
                    if (IsParams(methodBase.GetParameters()) && paramIndex >= parameters.Length - 1)
                    {
                        type = parameters[parameters.Length - 1].ParameterType.GetElementType();
                    }
                    else
                    {
                        type = parameters[paramIndex].ParameterType;
                    }
                }

                // The first candidate that passes the filter becomes the best, with nothing to
                // compare it against yet.
                if (bestIndex < 0)
                {
                    bestIndex = i;
                }
                else
                {
                    // wonCount and lostCount record how candidate i fared against the best and
                    // each tied candidate. Together these make 1 + worseCount comparisons.
                    int wonCount = 0;
                    int lostCount = 0;
                    bool resolved = false;

                    // Index -1 stands for the current best (bestIndex); 0 to worseCount-1 stand for
                    // the tied candidates kept in worse.
                    for (int j = -1; j != worseCount; ++j)
                    {
                        int compareIndex;
                        if (j == -1)
                        {
                            compareIndex = bestIndex;
                        }
                        else
                        {
                            compareIndex = worse[j];
                        }

                        MethodBase curMethod = methodsOrCtors[compareIndex];
                        // between the previous best and the current method,
                        // specifically compare the possToRemove ones, 
                        // as they're the only ones that matter now.
                        int preference = PreferSignature(args, parameters, curMethod.GetParameters());
                        // An ambiguous comparison stops the loop early, so lostCount stays below 1
                        // + worseCount. The candidate is then added to the tied list below.
                        if (preference == PREFERENCE_AMBIGUOUS)
                        {
                            break; // can't determine which is better
                        }
                        else if (preference == PREFERENCE_FIRST_ARG)
                        {
                            // Candidate i's parameters are passed first to PreferSignature, so
                            // FIRST_ARG means candidate i suits the arguments better.
                            wonCount += 1;
                        }
                        else if (preference == PREFERENCE_SECOND_ARG)
                        {
                            lostCount += 1;
                        }
                        else
                        {
                            // Prefer the static method.  This is implicitly defining hiding semantics.
                            if (curMethod.IsStatic && curMethod.DeclaringType.IsAssignableFrom(methodBase.DeclaringType))
                            {
                                if (j == -1)
                                {
                                    bestIndex = i;
                                }
                                else
                                {
                                    worse[j] = i;
                                }
                            }
                            // Equal signatures end the comparison without counting. Candidate i
                            // replaces the compared method only when that method is static and
                            // declared in the same type as candidate i or a base of it. Otherwise
                            // candidate i is discarded.
                            resolved = true;
                            break;
                        }
                    }

                    if (resolved)
                    {
                        continue;
                    }

                    // Candidate i must beat every kept method to replace them all. With a best and
                    // two tied methods, worseCount is 2 and wonCount must reach 3. Stale entries
                    // left in worse are never read again, because only indexes below worseCount
                    // are used.
                    if (wonCount == (1 + worseCount))
                    {
                        // current one (bestIndex) is better than all previous found so far
                        bestIndex = i;       // update the best
                        worseCount = 0;   // clear the info as it no longer matters
                    }
                    else if (lostCount != (1 + worseCount))
                    {
                        // the two found by the latest comparison seem to be equally good...
                        if (worse == null)
                        {
                            // need to allocate the tracking array
                            worse = new int[methodsOrCtors.Length - 1];
                        }
                        // A candidate that neither beat every kept method nor lost to every one is
                        // recorded as tied. One that lost to all is dropped. The array holds
                        // Length - 1 entries because the best index is never stored in it.
                        worse[worseCount] = i;
                        ++worseCount;
                    }
                }
            }
            // No candidate passed the count filter.
            if (bestIndex < 0)
            {
                return -1;
            }
            else if (worseCount == 0)
            {
                return bestIndex;
            }
            else
            {
                // we found an ambiguity...
                // so we need to report them all and let the user know
                StringBuilder arglist = new StringBuilder();
                // Lists the best method and every tied method, one per indented line, using the
                // ToSignature(MethodInfo) form.
                for (int j = -1; j != worseCount; ++j)
                {
                    int indx;
                    if (j == -1)
                    {
                        indx = bestIndex;
                    }
                    else
                    {
                        indx = worse[j];
                    }

                    arglist.Append("\n    ");
                    arglist.Append(ToSignature((MethodInfo)methodsOrCtors[indx]));
                }

                // An unresolved tie ends in an exception rather than an arbitrary choice, so
                // callers must expect a throw from FindFunction and FindMethod.
                throw new Exception( "no func");
            }
        }

        private static bool IsParams(ParameterInfo param)
        {
            // The C# compiler marks a params parameter with ParamArrayAttribute.
            return Attribute.IsDefined(param, typeof(ParamArrayAttribute));
        }

        /// <summary>
        /// Returns true if any parameter carries the attribute. C# permits params only on the last
        /// parameter, so for C#-declared methods this amounts to checking that one.
        /// </summary>
        private static bool IsParams(ParameterInfo[] param)
        {
            bool isParams = false;
            for (int i = 0; i < param.Length; i++)
            {
                if (IsParams(param[i]))
                {
                    isParams = true;
                    break;
                }
            }
            return isParams;
        }
        #endregion

        #region Formatting

        public static string GetNonFormattedName(string inValue, out string outFormatting)
        {
            // Splits at the first colon only. "Q1:N2" returns "Q1" with formatting "N2". "Q1"
            // returns itself with empty formatting. "A:B:C" returns "A" with formatting "B:C".
            int pos = inValue.IndexOf(":");
            outFormatting = string.Empty;

            if (pos > -1)
            {
                outFormatting = inValue.Substring(pos + 1);
                return inValue.Substring(0, pos);
            }
            return inValue;
        }

        public static string Format(DimQuestion inQues, string inText)
        {
            // Uses the question's own runner for variable lookup and final formatting.
            return Format(inQues.Runner, inQues, inText);
        }

        public static string Format(DimScriptRunner inRunner, DimQuestion inQues, string inText)
        {
            // Replacements are made in the builder, while tokens are found in the original text.
            // Replaced values are therefore never scanned again for tokens.
            StringBuilder sb = new StringBuilder(inText);
            try
            {

                // Each entry is the text between the braces, without the braces, and may repeat if
                // the same token appears more than once.
                List<string> lChk = GetDimReplacers(inText);

                foreach (var s in lChk)
                {
                    // Each token is handled in its own try block. A failure at any step skips that
                    // token's replacement and leaves its braces in the output. The outer catch
                    // returns whatever was replaced before an earlier failure.
                    try
                    {
                        string sAuxHeadersFormatting;
                        string auxHeader = DimUtils.GetNonFormattedName(s, out sAuxHeadersFormatting);

                        // '*' yields a label. "{*Q1}" gives question Q1's label. "{*Q1.Yes}"
                        // splits at the last dot into path "Q1" and category "Yes" and gives that
                        // category's label. "*A.B.C" resolves path "A.B".
                        if (auxHeader[0] == '*')
                        {
                            int pos = auxHeader.LastIndexOf('.');
                            DimQuestion quesDefLabel;
                            string otherValue;
                            if (pos != -1)
                            {
                                quesDefLabel = GetQuesFromPath(inRunner, null, auxHeader.Substring(1, pos - 1), out otherValue);
                            }
                            else
                            {
                                quesDefLabel = GetQuesFromPath(inRunner, null, auxHeader.Substring(1), out otherValue);
                            }

                            // If the path does not resolve, auxHeader keeps the token text, for
                            // example "*Q1". That text is what gets formatted and inserted.
                            if (quesDefLabel != null)
                            {
                                if (pos != -1)
                                {
                                    auxHeader = ((DimCategory)quesDefLabel.Categories[auxHeader.Substring(pos + 1)]).Label.Text;
                                }
                                else
                                {
                                    auxHeader = quesDefLabel.Label.Text;
                                }
                            }

                        }
                        else if (auxHeader[0] == '+')
                        {
                            int pos = auxHeader.LastIndexOf('.');
                            DimQuestion quesDefLabel;
                            string otherValue;
                            if (pos != -1)
                            {
                                quesDefLabel = GetQuesFromPath(inRunner, null, auxHeader.Substring(1, pos - 1), out otherValue);
                            }
                            else
                            {
                                quesDefLabel = GetQuesFromPath(inRunner, null, auxHeader.Substring(1), out otherValue);
                            }

                            if (quesDefLabel != null)
                            {
                                if (pos != -1)
                                {
                                    auxHeader = ((DimCategory)quesDefLabel.Categories[auxHeader.Substring(pos + 1)]).IAnswer.ImageId;
                                }
                                else
                                {
                                    // Without a category part, an answered categorical question
                                    // gives the image of its answered category. Any other question
                                    // gives its first question attachment's id.
                                    if (quesDefLabel.ExecuteQuestion.LogicQuestion.IsCategorical && quesDefLabel.WasAnswered)
                                    {
                                        auxHeader = ((DimCategory)quesDefLabel.Categories[quesDefLabel.Response.Value]).IAnswer.ImageId;
                                    }
                                    else
                                    {
                                        auxHeader = quesDefLabel.ExecuteQuestion.GetAttachmentItems(eQuestionAttachmentSourceType.Question)[0].AttachmentID;
                                    }
                                }
                            }

                        }
                        else if (auxHeader[0] == '@')
                        {
                            // '@' yields iteration text. A bare "@" gives the current question's
                            // iteration text.
                            if (auxHeader == "@")
                            {
                                auxHeader = inQues.IterationText;
                            }
                            else
                            {
                                int level;
                                // "@n" starts at the question itself if it is an iteration,
                                // otherwise at its parent iteration, and then climbs n - 1 more
                                // levels. "@1" is the nearest enclosing iteration and "@2" is the
                                // one above it.
                                if (Int32.TryParse(auxHeader.Substring(1), out level))
                                {
                                    DimQuestion iter = inQues is DimQuestionIteration ? inQues : inQues.ParentIteration;
                                    for (int i = 1; i < level; i++)
                                    {
                                        iter = iter.ParentIteration;
                                    }
                                    auxHeader = iter.IterationText;
                                }
                                else
                                {
                                    // Non-numeric forms count their dot-separated segments and
                                    // index the texts collected from innermost outward. For texts
                                    // [inner, middle, outer] and "@a.b" (2 segments), index 3 - 2
                                    // = 1 selects middle. One segment selects the outermost.
                                    string[] levels = auxHeader.Substring(1).Split('.');
                                    DimQuestion iter = inQues is DimQuestionIteration ? inQues : inQues.ParentIteration;
                                    List<string> texts = new List<string>();
                                    while (iter != null && iter.IterationText != null)
                                    {
                                        texts.Add(iter.IterationText);
                                        iter = iter.ParentIteration;
                                    }

                                    auxHeader = texts[texts.Count - levels.Length];
                                }
                            }
                        }
                        else if (auxHeader[0] == '#')
                        {
                            // '#' yields the response of another question, located relative to a
                            // chosen starting question.
                            RunnerVar rv = null;

                            DimQuestion relQues = null;
                            string otherValue = null;
                            string quesPath = null;
                            switch (auxHeader[1])
                            {
                                // "#\.Q1" resolves Q1 with no starting question, so the first name
                                // comes from runner variables.
                                case '\\':
                                    if (auxHeader[2] == '.')
                                    {
                                        quesPath = auxHeader.Substring(3);
                                        relQues = null;   // relative to parent question of the table (i.e. absolute)
                                    }
                                    break;
                                // Each "^." pair adds one parent step on top of the base step of
                                // one. For "#^.^.Q1", the pairs at 1-2 and 3-4 make backSteps 3
                                // and dotPos 5, so quesPath is "Q1".
                                case '^':  // specific case when on a dimTable
                                    int backSteps = 1;
                                    int dotPos = -1;
                                    for (int i = 0; i < auxHeader.Length - 1; i++)
                                    {
                                        if (auxHeader[i] == '^' && auxHeader[i + 1] == '.')
                                        {
                                            backSteps++;
                                            i++;
                                            dotPos = (i + 1);
                                        }
                                    }

                                    quesPath = auxHeader.Substring(dotPos);
                                    relQues = inQues;

                                    // Chapter and page containers are skipped wherever they are
                                    // met, both before and after each parent step, so they never
                                    // count as a level.
                                    var asChapter = relQues as DimQuestionChapter;
                                    var asPage = relQues as DimQuestionPage;
                                    while (asChapter != null || asPage != null)
                                    {
                                        relQues = (DimQuestion)relQues.ParentQuestion;
                                        asChapter = relQues as DimQuestionChapter;
                                        asPage = relQues as DimQuestionPage;
                                    }

                                    for (int i = 0; i < backSteps; i++)
                                    {
                                        relQues = (DimQuestion)relQues.ParentQuestion;
                                        asChapter = relQues as DimQuestionChapter;
                                        asPage = relQues as DimQuestionPage;
                                        while (asChapter != null || asPage != null)
                                        {
                                            relQues = (DimQuestion)relQues.ParentQuestion;
                                            asChapter = relQues as DimQuestionChapter;
                                            asPage = relQues as DimQuestionPage;
                                        }
                                    }

                                    break;
                                // Plain "#Q1" is resolved relative to the current question's
                                // parent, skipping chapter and page containers.
                                default:
                                    quesPath = auxHeader.Substring(1);
                                    relQues = inQues.ParentQuestion as DimQuestion;

                                    asChapter = relQues as DimQuestionChapter;
                                    asPage = relQues as DimQuestionPage;
                                    while (asChapter != null || asPage != null)
                                    {
                                        relQues = (DimQuestion)relQues.ParentQuestion;
                                        asChapter = relQues as DimQuestionChapter;
                                        asPage = relQues as DimQuestionPage;
                                    }

                                    break;
                            }

                            DimQuestion depQues = GetQuesFromPath(inRunner, relQues, quesPath, out otherValue);

                            // Only a question that has a response with a base value is used. A
                            // categorical response becomes its category labels joined with ", ",
                            // for example "Red, Blue". Any other response uses its text form.
                            if (depQues != null && depQues.Response != null && ((DimResponse)depQues.Response).BaseScriptable != null)
                            {
                                IDimScriptable responseValue = ((DimResponse)depQues.Response).BaseScriptable;

                                if (responseValue is ScriptableCategories)
                                {
                                    List<string> labels = new List<string>();
                                    foreach (ScriptableDvar item in responseValue as ScriptableCategories)
                                    {
                                        labels.Add(((DimRunner.Interfaces.ICategory)depQues.Categories[item]).Label.Text);
                                    }

                                    auxHeader = string.Join(", ", labels.ToArray());
                                }
                                else
                                {
                                    auxHeader = responseValue.ToString();
                                }
                            }
                            else if(rv != null)
                            {
                                auxHeader = rv.Op.Value.ToString();
                            }
                            else if (otherValue != null)
                            {
                                auxHeader = otherValue;
                            }
                        }
                        // Replaces every occurrence of "{token}" with the runner's formatting of
                        // the resolved text, using the part after the colon. For "{#Q1:N2}", Q1's
                        // value is formatted with "N2".
                        sb.Replace(string.Format("{{{0}}}", s), inRunner.GlobalFunctions.Format(new ScriptableDvar(inRunner, (DVar)auxHeader), sAuxHeadersFormatting, 0, -1));

                    }
                    catch
                    {

                    }
                }
            }
            catch
            {

            }
            return sb.ToString();
        }

        private static List<string> GetDimReplacers(string inText)
        {
            List<string> lAux = new List<string>();

            // pendingBraces tracks nesting depth inside an open token. At depth 0, only a '{'
            // followed by @, #, * or + opens a token.
            int pendingBraces = 0;
            int start = 0;
            for (int i = 0; i < inText.Length; i++)
            {
                if (inText[i] == '}')
                {
                    // A '}' at depth 0 is ignored, so "{abc}" yields nothing. A token still open
                    // at the end of the text is dropped.
                    if (pendingBraces > 0)
                    {
                        pendingBraces--;
                        if (pendingBraces == 0)
                            lAux.Add(inText.Substring(start, i - start));
                    }
                }
                else if (inText[i] == '{')
                {
                    if (pendingBraces == 0)
                    {
                        if (i < inText.Length - 1 && (inText[i + 1] == '@' || inText[i + 1] == '#' || inText[i + 1] == '*' || inText[i + 1] == '+'))
                        {
                            start = i + 1;
                            pendingBraces++;

                        }
                    }
                    else
                    {
                        // Inner braces raise the depth, so "{#Q1.Cat{x}}" yields the single token
                        // "#Q1.Cat{x}" rather than ending at the first '}'.
                        pendingBraces++;
                    }
                }
            }
            return lAux;
        }

        /// <summary>
        /// Walks a dot-separated path. The first name comes from runner variables when no starting
        /// question is given, and each later name is looked up through MyIndexer on the current
        /// question. A "{x}" or "[x]" suffix on a component applies a further MyIndexer step. For
        /// example, "Q1[L1].Q2" resolves Q1, then Q1's "L1", then that result's "Q2".
        /// </summary>
        private static DimQuestion GetQuesFromPath(DimScriptRunner inRunner, DimQuestion inQues, string inPath, out string outOtherValue)
        {
            DimQuestion ques = inQues;
            outOtherValue = null;
            string[] components = inPath.Split('.');

            string aux;
            string sOtherValue = null;
            foreach (var s in components)
            {
                int pos = s.IndexOf('{');
                if (pos != -1)
                {
                    // For the "{" form, the name is the text before the brace, so
                    // "q{x}" splits into "q" and "x".
                    aux = s.Substring(0, pos);
                    // The suffix runs to the last closing brace in the component. A component with
                    // no closing brace makes Substring throw, and Format catches that.
                    sOtherValue = s.Substring(pos + 1, s.LastIndexOf('}') - pos - 1);
                }
                else if ((pos = s.IndexOf('[')) != -1)
                {
                    aux = s.Substring(0, pos);
                    sOtherValue = s.Substring(pos + 1, s.LastIndexOf(']') - pos - 1);
                }
                else
                {
                    aux = s;
                    sOtherValue = null;
                }

                if (ques != null)
                {
                    // A component named Categories, in any case, is a category lookup rather than
                    // a child question. Its bracket suffix names the category.
                    if (string.Compare(aux, "Categories", true) != 0)
                    {
                        ques = (DimQuestion)ques.MyIndexer(aux, true);
                    }
                    else
                    {
                        // Returns the category's label through outOtherValue and null as the
                        // question, which Format reads as "use otherValue".
                        outOtherValue = ((DimCategory)ques.InnerCategories[sOtherValue]).Label.Text;
                        return null;
                    }
                }
                else
                {
                    RunnerVar rv;
                    // Local variables are checked before top-scope ones, so a local of the same
                    // name hides a top-scope question. Only variables that hold a DimQuestion
                    // count.
                    if (inRunner.VariablesLocal.TryGetValue(aux, out rv) && rv.Op.ToScriptable is DimQuestion)
                    {
                        ques = (DimQuestion)rv.Op.ToScriptable;
                    }
                    else if (inRunner.TopScope.Variables.TryGetValue(aux, out rv) && rv.Op.ToScriptable is DimQuestion)
                    {
                        ques = (DimQuestion)rv.Op.ToScriptable;
                    }
                    else
                    {
                        // An unknown first name ends the walk with null.
                        ques = null;
                        break;
                    }
                }

                // The bracket suffix is applied after the name lookup, so "Q1[L1]" first finds Q1,
                // then indexes it with "L1".
                if (ques != null && !string.IsNullOrEmpty(sOtherValue))
                    ques = (DimQuestion)ques.MyIndexer(sOtherValue, true);
            }

            return ques;
        }

        #endregion

        #region Functions
        internal static bool IsNullOrEmpty(ScriptableDvar inDvar)
        {
            // Treats a missing wrapper, a null or empty DVar, and a value whose text is empty all
            // as empty.
            return inDvar == null || DVar.IsNullOrEmpty(inDvar.DVar) || string.IsNullOrEmpty(inDvar.DVar.ToString());
        }

        /// <summary>
        /// Renders argument values for messages. Strings are quoted, questions appear as
        /// FullName[value] and responses as DimResponse[value], and other scriptables show their
        /// type name. A null or empty array gives "".
        /// </summary>
        public static string GetFunctionParameters(params RunnerOperand[] inArgs)
        {
            StringBuilder sb = new StringBuilder();

            if (inArgs != null && inArgs.Length > 0)
            {
                bool bFirst = true;
                foreach (RunnerOperand ro in inArgs)
                {
                    string val = string.Empty;
                    try
                    {
                        // Null or empty operands, and any operand whose rendering throws, add an
                        // empty entry but keep the separator. So (1, null, "a") gives `1, , "a"`.
                        if (!ro.IsNullOrEmpty)
                        {
                            if (ro.ToScriptable != null)
                            {
                                IDimScriptable op = ro.ToScriptable;
                                if (op is ScriptableDvar)
                                {
                                    if (((ScriptableDvar)op).DVar.Type == DVar.eVT.Str)
                                    {
                                        val = "\"" + op.ToString() + "\"";
                                    }
                                    else
                                    {
                                        val = op.ToString();
                                    }
                                }
                                else if (op is ScriptableCategories)
                                {
                                    val = op.ToString();
                                }
                                else if (op is DimQuestion)
                                {
                                    val = string.Format("{0}[{1}]", ((DimQuestion)op).FullName, op.BaseScriptable);
                                }
                                else if (op is DimResponse)
                                {
                                    val = string.Format("DimResponse[{0}]", op.BaseScriptable);
                                }
                                else
                                {
                                    val = op.GetType().Name;
                                }
                            }
                            else
                            {
                                val = ro.Array.GetType().Name + "[]";
                            }
                        }
                    }
                    catch
                    { }

                    if (bFirst)
                        bFirst = false;
                    else
                        sb.Append(", ");

                    sb.Append(val);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Builds the function name followed by argument type names in parentheses, for example
        /// Max(ScriptableDvar, null), for use in messages.
        /// </summary>
        public static string GetFunctionSignature(string inFuncName, params RunnerOperand[] inArgs)
        {
            StringBuilder sb = new StringBuilder(inFuncName);
            sb.Append("(");
            bool bFirst = true;
            foreach (RunnerOperand ro in inArgs)
            {
                if (bFirst)
                    bFirst = false;
                else
                    sb.Append(", ");

                // An operand with neither a scriptable value nor an array adds nothing after its
                // separator.
                if (ro.IsNullOrEmpty)
                {
                    sb.Append("null");
                }
                else if (ro.ToScriptable != null)
                {
                    sb.Append(ro.ToScriptable.GetType().Name);
                }
                else if (ro.Array != null)
                {
                    sb.Append(ro.Array.GetType().Name + "[]");
                }
            }
            sb.Append (")");
            return sb.ToString();
        }

        public static bool IsNull(IDimScriptable inScriptable)
        {
            // Only a ScriptableDvar can be null by content. Other scriptable kinds count as null
            // only when the reference itself is null.
            return inScriptable == null || (inScriptable is ScriptableDvar && IsNullOrEmpty((ScriptableDvar)inScriptable));
        }

        public static ControlTypes GetControlType(DimQuestion inQuestion)
        {
            // ctStatic is the result when there is no execute question or logic question, or when
            // the question type is not handled below.
            ControlTypes ct = ControlTypes.ctStatic;
            Question logicQues = inQuestion.ExecuteQuestion != null ? inQuestion.ExecuteQuestion.LogicQuestion : null;
            if (logicQues != null)
            {
                switch (logicQues.QuestionType)
                {
                    case eQuestionType.eqtAmerican:
                        // The checks run in a fixed order: combo wins over list, and list wins
                        // over radio buttons. A question flagged for both combo and list becomes a
                        // drop list.
                        if (logicQues.RenderCombo)
                        {
                            ct = ControlTypes.ctDropList;
                        }
                        else if (logicQues.RenderList)
                        {
                            ct = ControlTypes.ctListBox;
                        }
                        else
                        {
                            ct = ControlTypes.ctRadioButton;
                        }
                        break;
                    case eQuestionType.eqtNumeric:
                        ct = ControlTypes.ctNumber;
                        break;
                    case eQuestionType.eqtFreeText:
                        // Password display wins over the single-line setting. Otherwise the
                        // single-line flag picks between a one-line and a multi-line edit box.
                        if (logicQues.ShowAsPassword)
                        {
                            ct = ControlTypes.ctPassword;
                        }
                        else
                        {
                            ct = logicQues.SingleLineTextBox ? ControlTypes.ctEdit : ControlTypes.ctMultiLineEdit;
                        }
                        break;
                    case eQuestionType.eqtMultiSelect:
                        if (logicQues.RenderList)
                        {
                            ct = ControlTypes.ctListBox;
                        }
                        else
                        {
                            ct = ControlTypes.ctCheckButton;
                        }
                        break;
                    case eQuestionType.eqtDateTime:
                        // DateAndTime gives ctDateTime and OnlyDate gives ctDate. Any other format
                        // value gives ctTime.
                        ct = logicQues.DateTimeFormat == eDateTimeFormat.DateAndTime ? ControlTypes.ctDateTime : (logicQues.DateTimeFormat == eDateTimeFormat.OnlyDate ? ControlTypes.ctDate : ControlTypes.ctTime);
                        break;
                    case eQuestionType.eqtScale:
                        {
                            // A scale with a maximum above 1 is shown as a range control. A
                            // maximum of 1 or less, for example 1, is shown as a check button.
                            if (logicQues.RangeMax > 1)
                            {
                                ct = ControlTypes.ctRange;
                            }
                            else
                            {
                                ct = ControlTypes.ctCheckButton;
                            }
                        }
                        break;
                    default:
                        break;
                }
            }

            return ct;
        }
        #endregion
    }
}
