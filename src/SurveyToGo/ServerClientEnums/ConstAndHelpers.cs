/*
 * Shared constants and small helpers. Consts holds group names and flag masks plus a generic flag
 * test. PackageTypeAttribute tags enum members with a parent type and an alerts switch, and its
 * Get reads any DescriptionAttribute-derived attribute from an enum value through reflection.
 * SecurityRolesHelper supplies the default permission bit masks for built-in roles and compares
 * rights levels.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Reflection;

namespace SurveyToGo.ServerClientEnums
{
    /// <summary>
    /// Hardcoded values that are not expected to increase.
    /// this is not an enum because it's human readable (not internalized)
    /// </summary>
    public class Consts
    {
        public const string kAdminGroup = "Administrators"; // kAdminGroupName
        public const string kOrgAdminGroup = "Organization Administrators"; // kOrgAdminGroupName
        /// <summary>
        /// Each mask is the bitwise OR of its listed flags, so IsFlagSet(value, mask) is true when
        /// any one of them is set.
        /// </summary>
        public const eOrgFlags kOrgFlagsMASTEROnlyMask = eOrgFlags.NoSimpleProjects | eOrgFlags.FullProjects | eOrgFlags.UseSecurityRoles | eOrgFlags.ServeSubjectAnswersAsDirectXMLStudio;
        public const eOrgFlags2 kOrgFlags2MASTEROnlyMask = eOrgFlags2.NeverRedirectSubjectAnswersStudio | eOrgFlags2.NeverRedirectSubjectAnswersClients;
        public const eResultAttachmentFlags kResultAttachmentFlagsClientOnlyMask = eResultAttachmentFlags.LorbenixEncrypted | eResultAttachmentFlags.LorbenixRandom | eResultAttachmentFlags.LorbenixDelete;

        /// <summary>
        /// Developer's helper - check if flag is set without expanding
        /// </summary>
        /// <param name="inValue">Value to check</param>
        /// <param name="inMask">Flag</param>
        /// <returns>true if 'inValue' has the 'inMask' flag set</returns>
        public static bool IsFlagSet<T> (T inValue, T inMask) where T: struct
        {
            // Convert.ToInt64 reads the enum's underlying integer, so any integral enum works.
            long lVal = Convert.ToInt64(inValue);
            long lMask = Convert.ToInt64(inMask);
            // A multi-bit mask passes on any overlap, not only on a full match: value 0101 with
            // mask 0110 gives 0100, which is true. A zero mask always gives false.
            return (lVal & lMask) != 0;
        }
    }

    public class PackageTypeAttribute : DescriptionAttribute
    {
        public bool Alerts;
        public eParentPackageType Parent;
        /// <summary>
        /// inDesc becomes the DescriptionAttribute text and is empty by default.
        /// </summary>
        public PackageTypeAttribute (eParentPackageType inParent, bool inAlerts, string inDesc = "") : base (inDesc) { Alerts = inAlerts; Parent = inParent; }
        /// <summary>
        /// Generic extraction of attribute from an enum member
        /// </summary>
        /// <typeparam name="S">Type of Attribute expected</typeparam>
        /// <param name="inObject">Target Enum</param>
        /// <returns>Attribute instance or null</returns>
        public static S Get<S>(Enum inObject) where S : DescriptionAttribute
        {
            S att = null;
            // The member is found by the value's name, so this works for values that are named
            // members of the enum.
            MemberInfo mi = inObject.GetType().GetMember(Enum.GetName(inObject.GetType(), inObject))[0];
            // Inherited attributes are not searched. Because PackageTypeAttribute derives from
            // DescriptionAttribute, Get<DescriptionAttribute> also returns it.
            object[] arDescAttributes = mi.GetCustomAttributes(typeof(S), false);
            if (arDescAttributes != null &&
            arDescAttributes.Length > 0)
            {
                // Only the first match is used, and the result is null when none exists.
                att = arDescAttributes[0] as S;
            }
            return att;
        }
    }

    public class SecurityRolesHelper
    {
        /// <summary>
        /// Every output starts at zero with Organization scope, so an unlisted flag gets empty
        /// masks at organization level. Project roles switch the type to Project.
        /// </summary>
        public static void GetSecurityRolesDefaults(eSecurityRolesFlags inFlags, out eSecurityRolesType outType, out long outRead, out long outWrite, out long outFull)
        {
            outRead = 0;
            outWrite = 0;
            outFull = 0;
            outType = eSecurityRolesType.Organization;
            switch (inFlags)
            {
                case eSecurityRolesFlags.DefaultProjectManager:
                    outType = eSecurityRolesType.Project;
                    outRead = 3556769794L;
                    outFull = 13476298749L;
                    return;
                case eSecurityRolesFlags.DefaultScripter:
                    outType = eSecurityRolesType.Project;
                    outRead = 4071433L;
                    outWrite = 65536L;
                    outFull = 11895046146L;
                    return;
                case eSecurityRolesFlags.DefaultFieldworkManager:
                    outType = eSecurityRolesType.Project;
                    outRead = 4071425L;
                    outWrite = 65536L;
                    outFull = 4295023444L;
                    return;
                case eSecurityRolesFlags.DefaultDataProcessing:
                    outType = eSecurityRolesType.Project;
                    outRead = 3573547026L;
                    outWrite = 65536L;
                    outFull = 4071593L;
                    return;
                case eSecurityRolesFlags.DefaultQualityControl:
                    outType = eSecurityRolesType.Project;
                    outRead = 66048L;
                    outWrite = 4071425L;
                    return;
                case eSecurityRolesFlags.DefaultProjectAdmin:
                    outType = eSecurityRolesType.Project;
                    // Sets every bit below the member count minus two. For example, an enum with
                    // 10 members gives (1 << 8) - 1 = 255.
                    outFull = (1L << ((Enum.GetValues(typeof(eSecurityRolesSectionsProjects)).Length) - 2)) - 1;
                    return;
                case eSecurityRolesFlags.DefaultOrgAdmin:
                    // Uses the same bit formula, counted over the organization sections enum.
                    outFull = (1L << ((Enum.GetValues(typeof(eSecurityRolesSectionsOrg)).Length) - 2)) - 1;
                    return;
                case eSecurityRolesFlags.DefaultOrgFieldworkManager:
                    outRead = 16L;
                    outFull = 439811L;
                    return;
                case eSecurityRolesFlags.DefaultOrgSecurityAdmin:
                    outRead = 16384L;
                    outFull = 274528L;
                    return;
                case eSecurityRolesFlags.DefaultOrgQualityControl:
                    outRead = 164355L;
                    outWrite = 16L;
                    return;
                case eSecurityRolesFlags.DefaultOrgScripter:
                    outRead = 16L;
                    outWrite = 1284L;
                    outFull = 2097160L;
                    return;
            }
        }

        /// <summary>
        /// Combine rights, get the larger (actually a simple max)
        /// </summary>
        /// <param name="inFirst">First to compare</param>
        /// <param name="inSecond">Second to compare</param>
        /// <returns>Max of the two</returns>
        public static eSecurityRolesRights Max(eSecurityRolesRights inFirst, eSecurityRolesRights inSecond)
        {
            // Picks whichever right has the larger underlying integer value.
            return (eSecurityRolesRights)Math.Max((int)inFirst, (int)inSecond);
        }

        /// <summary>
        /// Full satisfies any minimum, Write satisfies Write or Read, and Read satisfies only Read.
        /// None or an unlisted value satisfies nothing, so even a minimum of None returns false
        /// unless the rights are Full.
        /// </summary>
        public static bool CheckRightsMinimum(eSecurityRolesRights inRights, eSecurityRolesRights inMinimumRequired)
        {
            bool result = false;
            switch (inRights)
            {
                case eSecurityRolesRights.None:
                default:
                    break;
                case eSecurityRolesRights.Read:
                    result = (inMinimumRequired == eSecurityRolesRights.Read);
                    break;
                case eSecurityRolesRights.Write:
                    result = (inMinimumRequired == eSecurityRolesRights.Write) || (inMinimumRequired == eSecurityRolesRights.Read);
                    break;
                case eSecurityRolesRights.Full:
                    result = true;
                    break;
            }
            return result;
        }
    }

}
