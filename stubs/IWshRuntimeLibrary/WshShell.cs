// Stand-in for IWshRuntimeLibrary, the COM interop of the Windows Script Host's object model
// (wshom.ocx), which can't be had here. WshShell.CreateShortcut gives a shortcut whose Save writes
// the shell link file (.lnk, the Shell Link binary format) itself: the target as the local base
// path of its link info, then the working directory, the arguments and the icon location as its
// strings (the icon's index, after the comma, in the header). Only the members the client calls.
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace IWshRuntimeLibrary
{
    public interface IWshShortcut
    {
        string FullName { get; }
        string TargetPath { get; set; }
        string WorkingDirectory { get; set; }
        string IconLocation { get; set; }
        string Arguments { get; set; }
        void Save();
    }

    /// <summary>The shell object: it makes shortcuts.</summary>
    public class WshShell
    {
        /// <summary>A shortcut to be saved at inPathLink (a .lnk file).</summary>
        public object CreateShortcut(string inPathLink)
        {
            if (!inPathLink.EndsWith(".lnk", StringComparison.OrdinalIgnoreCase) && !inPathLink.EndsWith(".url", StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("A shortcut's name must end in .lnk or .url: " + inPathLink);
            return new WshShortcut(Path.GetFullPath(inPathLink));
        }
    }

    class WshShortcut : IWshShortcut
    {
        private const uint kHasLinkInfo = 0x02, kHasWorkingDir = 0x10, kHasArguments = 0x20, kHasIconLocation = 0x40, kIsUnicode = 0x80;
        private static readonly Guid sLinkClsid = new Guid("00021401-0000-0000-C000-000000000046");
        private readonly string mFullName;

        public WshShortcut(string inFullName)
        {
            mFullName = inFullName;
            TargetPath = WorkingDirectory = IconLocation = Arguments = string.Empty;
        }

        public string FullName { get { return mFullName; } }
        public string TargetPath { get; set; }
        public string WorkingDirectory { get; set; }
        public string IconLocation { get; set; }
        public string Arguments { get; set; }

        /// <summary>Writes the link file; its folder must exist.</summary>
        public void Save()
        {
            string icon = IconLocation;
            int iconIndex = 0;
            int comma = icon.LastIndexOf(',');
            if (comma >= 0 && int.TryParse(icon.Substring(comma + 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out iconIndex))
                icon = icon.Substring(0, comma);
            uint flags = kIsUnicode | (TargetPath.Length > 0 ? kHasLinkInfo : 0) | (WorkingDirectory.Length > 0 ? kHasWorkingDir : 0)
                | (Arguments.Length > 0 ? kHasArguments : 0) | (icon.Length > 0 ? kHasIconLocation : 0);
            FileInfo target = new FileInfo(TargetPath.Length > 0 ? TargetPath : mFullName);

            using (BinaryWriter w = new BinaryWriter(File.Create(mFullName)))
            {
                // header
                w.Write(0x4C);
                w.Write(sLinkClsid.ToByteArray());
                w.Write(flags);
                w.Write(target.Exists ? (uint)target.Attributes : 0u);
                w.Write(target.Exists ? target.CreationTimeUtc.ToFileTimeUtc() : 0L);
                w.Write(target.Exists ? target.LastAccessTimeUtc.ToFileTimeUtc() : 0L);
                w.Write(target.Exists ? target.LastWriteTimeUtc.ToFileTimeUtc() : 0L);
                w.Write(target.Exists ? (uint)target.Length : 0u);
                w.Write(iconIndex);
                w.Write(1); // SW_SHOWNORMAL
                w.Write((short)0);
                w.Write((short)0);
                w.Write(0L);
                // link info: a volume without label and the target as local base path
                if ((flags & kHasLinkInfo) != 0)
                {
                    byte[] basePath = Encoding.Default.GetBytes(TargetPath + "\0");
                    const int header = 0x1C, volumeID = 0x11;
                    w.Write(header + volumeID + basePath.Length + 1);
                    w.Write(header);
                    w.Write(1); // VolumeIDAndLocalBasePath
                    w.Write(header);
                    w.Write(header + volumeID);
                    w.Write(0);
                    w.Write(header + volumeID + basePath.Length);
                    w.Write(volumeID);
                    w.Write(3); // DRIVE_FIXED
                    w.Write(0);
                    w.Write(0x10);
                    w.Write((byte)0);
                    w.Write(basePath);
                    w.Write((byte)0);
                }
                // strings, in the order of the format
                foreach (string text in new string[] { WorkingDirectory, Arguments, icon })
                {
                    if (text.Length > 0)
                    {
                        w.Write((ushort)text.Length);
                        w.Write(Encoding.Unicode.GetBytes(text));
                    }
                }
                w.Write(0); // terminal block
            }
        }
    }
}
