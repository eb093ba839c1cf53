/*
 * Records whatever a chosen playback device outputs into a WMA file until Enter is pressed. Main
 * picks an active render endpoint by ID, captures it through WASAPI loopback and passes each
 * captured buffer to a Media Foundation encoder writing to the path in args[1]. Meanwhile
 * SilenceGenerator feeds an endless silent stream to the same device at zero volume, so the device
 * keeps rendering even when nothing else plays.
 */
using System;
using System.IO;
using CSCore;
using CSCore.SoundIn;
using CSCore.SoundOut;
using CSCore.Streams;
using CSCore.MediaFoundation;
using CSCore.CoreAudioAPI;

namespace SystemAudioRecorder
{
    class Program
    {
        static void Main(string[] args)
        {
            MMDeviceEnumerator enumerator = new MMDeviceEnumerator();
            MMDevice targetDevice = null;

            foreach (MMDevice device in enumerator.EnumAudioEndpoints(DataFlow.Render, DeviceState.Active))
            {
                // Case-insensitive substring match on the device ID, so args[0] "abc" matches any
                // ID containing "ABC"; the first match wins.
                if (device.DeviceID.IndexOf(args[0], StringComparison.InvariantCultureIgnoreCase) != -1)
                {
                    targetDevice = device;
                    break;
                }
            }

            // With no matching device the program exits without creating a file.
            if (targetDevice != null)
            {
                // Any failure to delete is ignored; FileMode.Create below truncates an existing
                // file anyway.
                try
                {
                    if (File.Exists(args[1]))
                        File.Delete(args[1]);
                }
                catch { }

                using (WasapiLoopbackCapture wasapiCaptureLoopBack = new WasapiLoopbackCapture())
                {
                    wasapiCaptureLoopBack.Device = targetDevice;
                    wasapiCaptureLoopBack.Initialize();

                    using (FileStream wasapiCaptureLoopBackDest = new FileStream(args[1], FileMode.Create))
                    {
                        using (var wasapiCaptureLoopBackSource = new SoundInSource(wasapiCaptureLoopBack))
                        {
                            // Encodes at 128000 bits per second, using the capture's own wave
                            // format.
                            using (var wasapiCaptureLoopBackWriter = MediaFoundationEncoder.CreateWMAEncoder(wasapiCaptureLoopBackSource.WaveFormat, wasapiCaptureLoopBackDest, 128000))
                            {
                                using (var silenceSource = new SilenceGenerator(wasapiCaptureLoopBackSource.WaveFormat))
                                {
                                    using (WasapiOut wasapiOut = new WasapiOut())
                                    {
                                        wasapiOut.Device = targetDevice;
                                        wasapiOut.Initialize(silenceSource);
                                        wasapiOut.Volume = 0.0f;
                                        wasapiOut.Play();

                                        // The handler is attached before Start so no captured
                                        // buffer is missed.
                                        wasapiCaptureLoopBackSource.DataAvailable += (sender, e) =>
                                        {
                                            wasapiCaptureLoopBackWriter.Write(e.Data, 0, e.ByteCount);
                                        };

                                        wasapiCaptureLoopBack.Start();
                                        Console.ReadLine();

                                        // Capture stops before output; the nested usings then
                                        // dispose the encoder before its FileStream.
                                        wasapiCaptureLoopBack.Stop();
                                        wasapiOut.Stop();
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        public class SilenceGenerator : IWaveSource
        {
            public SilenceGenerator(WaveFormat inFormat)
            {
                WaveFormat = inFormat;
            }

            /// <summary>
            /// Zeroes the requested bytes and always reports them all read, so playback never
            /// reaches an end.
            /// </summary>
            public int Read(byte[] buffer, int offset, int count)
            {
                Array.Clear(buffer, offset, count);
                return count;
            }

            public WaveFormat WaveFormat { get; private set; }

            /// <summary>
            /// Position and Length report -1 and seeking is refused, matching CanSeek being false.
            /// </summary>
            public long Position { get { return -1; } set { throw new InvalidOperationException(); } }

            public long Length { get { return -1; } }

            public bool CanSeek { get { return false; } }

            public void Dispose() { }
        }
    }
}
