using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace SurveyToGo.Tests
{
    // 013: the console recorder, run as its own program under mono.
    public class AudioRecorderTests
    {
        static Process StartRecorder(string inDevice, string inOutFile)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SystemAudioRecorder.exe");
            ProcessStartInfo info = new ProcessStartInfo("mono", $"\"{exe}\" {inDevice} \"{inOutFile}\"")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
            };
            return Process.Start(info);
        }

        [Fact]
        public void RecordsFromMatchingDeviceUntilNewline()
        {
            string outFile = Path.GetTempFileName();
            using (Process recorder = StartRecorder("3F1C2A7E", outFile))
            {
                long sizeWhileRecording = 0;
                for (int i = 0; i < 100 && sizeWhileRecording <= 44; i++, Thread.Sleep(100))
                    sizeWhileRecording = new FileInfo(outFile).Length;
                Thread.Sleep(500);
                Assert.True(new FileInfo(outFile).Length > sizeWhileRecording, recorder.HasExited ? "exited " + recorder.ExitCode : "running");
                recorder.StandardInput.WriteLine();
                Assert.True(recorder.WaitForExit(10000));
            }
            Assert.True(new FileInfo(outFile).Length > 44);
            File.Delete(outFile);
        }

        [Fact]
        public void WritesNothingWhenNoDeviceMatches()
        {
            string outFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            using (Process recorder = StartRecorder("no-such-device", outFile))
            {
                recorder.StandardInput.WriteLine();
                Assert.True(recorder.WaitForExit(10000));
            }
            Assert.False(File.Exists(outFile));
        }
    }
}
