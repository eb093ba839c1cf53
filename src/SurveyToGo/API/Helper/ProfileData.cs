/*
 * Holds an array of ProfileItemData read from or written to XML through GenSerializer. An embedded
 * resource, a file or a string can be loaded, and each path ends in LoadFromString. So a failed
 * parse gives the same result from every source: a null profile, with the error text in outError.
 * Files are written and read as UTF-16, so SaveToFile output can be loaded again by LoadFromFile.
 */
using System.Text;
using System.IO;
using System.Reflection;
using Lorbenix.GenericLib;

namespace SurveyToGo.API.Helper
{
    public class ProfileData
    {
        private ProfileItemData[] mProfileItemData = null;
        /// <summary>
        /// A plain new ProfileData leaves the item array null; this gives a zero-length array
        /// instead, so ProfileItems can be enumerated at once.
        /// </summary>
        public static ProfileData CreateEmpty()
        {
            ProfileData lProfile = new ProfileData();
            lProfile.mProfileItemData = new ProfileItemData[0];
            return lProfile;
        }

        /// <summary>
        /// inResource is a manifest resource name in the executing assembly; StreamReader detects
        /// the text encoding from a byte order mark and otherwise reads UTF-8.
        /// </summary>
        public static ProfileData LoadFromProfile(string inResource, out string outError)
        {
            Assembly a = Assembly.GetExecutingAssembly();
            using (Stream fileStream = a.GetManifestResourceStream(inResource))
            using (StreamReader sr = new StreamReader(fileStream))
            {
                string lFileContents = sr.ReadToEnd();
                return LoadFromString(lFileContents, out outError);
            }
        }
        
        public ProfileItemData[] ProfileItems
        {
            get { return mProfileItemData; }
            set { mProfileItemData = value; }
        }
        		
        public static ProfileData LoadFromFile(string inFileName, out string outError)
        {
            // Encoding.Unicode is UTF-16 little-endian, the same encoding SaveToFile writes with.
            string lFileContents = ReadAllText(inFileName, Encoding.Unicode);
            return LoadFromString(lFileContents, out outError);
        }

        public static ProfileData LoadFromString(string inXML, out string outError)
        {
            ProfileItemData[] lProfileData;
            ProfileData lProfile = null;
            // lProfile is created only when deserialization reports success, so on failure the
            // method returns null.
            if (GenSerializer.DeSerializeObjectFromString<ProfileItemData[]>(inXML, out lProfileData, out outError))
            {
                lProfile = new ProfileData();
                lProfile.mProfileItemData = lProfileData;
            }

            return lProfile;
        }

        public void SaveToFile(string inFileName)
        {
            WriteAllText(inFileName, this.SaveToString(), Encoding.Unicode);
        }

        private static string ReadAllText(string path, Encoding encoding)
        {
            using (StreamReader sr = new StreamReader(path, encoding))
            {
                return sr.ReadToEnd();
            }
        }

        private static void WriteAllText(string path, string contents, Encoding encoding)
        {
            // Passing false overwrites any existing file instead of appending to it.
            using (StreamWriter sw = new StreamWriter(path, false, encoding))
            {
                sw.Write(contents);
            }
        }
                
        public string SaveToString()
        {
            string lResult;
            // The XML text comes back through the out parameter and is returned as is.
            GenSerializer.SerializeObjectToString<ProfileItemData[]>(mProfileItemData, out lResult);
            return lResult;
        }
    }
}
