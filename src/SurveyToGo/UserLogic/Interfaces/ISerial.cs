/*
 * Contract for a serial port session opened with an init string and optionally a file name and
 * start flags, with pause and resume for the port and for the file, and reads and writes as bytes,
 * hex strings or files.
 */
namespace SurveyToGo.UserLogic.Interfaces
{
    public interface ISerial
    {
        bool IsOpen { get; }
        bool IsPaused { get; }
        bool IsFilePaused { get; }
        string Port { get; }

        /// <summary>
        /// The other three overloads leave out the file name, the flags, or both.
        /// </summary>
        bool Open(string inInitString, string inFileName, eSerialStartFlags inFlags);
        bool Open(string inInitString, string inFileName);
        bool Open(string inInitString, eSerialStartFlags inFlags);
        bool Open(string inInitString);

        int FilePosition { get; }
        bool PauseFile();
        bool ResumeFile();

        bool Resume();
        bool Pause();
        bool ClearFile();
        bool Close();

        bool WriteString(string inString);
        bool WriteHexString(string inHexString);
        bool WriteBytes(byte[] inData);
        /// <summary>
        /// This overload writes only inLenght bytes starting at inStart.
        /// </summary>
        bool WriteBytes(byte[] inData, int inStart, int inLenght);
        bool WriteFile(string inFileName);

        /// <summary>
        /// Each read takes a byte limit and a time limit in milliseconds, and the overloads below
        /// add a sync byte.
        /// </summary>
        byte[] ReadBytes(int inMaxBytes, int inMaxTimeMS);
        byte[] ReadBytes(byte inSyncBye, int inMaxBytes, int inMaxTimeMS);

        string ReadHexString(int inMaxBytes, int inMaxTimeMS);
        string ReadHexString(byte inSyncBye, int inMaxBytes, int inMaxTimeMS);
    }
}
