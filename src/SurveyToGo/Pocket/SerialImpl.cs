/*
 * Wraps one System.IO.Ports serial port with a background reader that can capture incoming bytes
 * to a file and also fill a one-shot buffer for ReadBytes. Open builds the port, an optional file,
 * a Mutex guarding that file and a ManualResetEvent, hands them to ReaderThread and starts it;
 * Close stops the thread before closing those handles. The reader polls the port every 10 ms and
 * writes each chunk to the file under the mutex, reporting progress to the listener. It then
 * copies the chunk into any armed read buffer under a lock and signals the event once that buffer
 * is full. Pause stops reading the port altogether, while PauseFile only stops file capture.
 */
using System;
using System.Text;
using System.IO;
using System.IO.Ports;
using System.Threading;
using SurveyToGo.UserLogic.Interfaces;

namespace SurveyToGo.Pocket {
    internal class SerialImpl : UserLogic.Interfaces.ISerial {
        private SerialPort mPort;
        private ReaderThread mThread;
        private Mutex mFileMutex;
        private ManualResetEvent mReadEvent;
        private FileStream mFile;
        /// <summary>
        /// Told of open, close and progress; SerialCollection passes itself here.
        /// </summary>
        private ICOMListener mListener;
        private string mPortName;

        public SerialImpl(string inComPort, ICOMListener inListener) {
            mPortName = inComPort;
            mListener = inListener;
        }

        /// <summary>
        /// Truncates the capture file to empty while holding the file mutex, so the reader thread
        /// cannot write at the same moment. Returns false when the port was opened without a file
        /// or any step throws.
        /// </summary>
        public bool ClearFile() {
            bool bRes = false;
            bool bTaken = false;

            try {
                if (mPort != null && mFile != null && mFileMutex != null) {
                    TakeFileMutex("ClearFile");
                    bTaken = true;
                    mFile.Seek(0, SeekOrigin.Begin);
                    mFile.SetLength(0);
                    mFile.Flush();
                    bRes = true;
                }
            } catch (Exception) {
            } finally {
                if (bTaken) {
                    ReleaseFileMutex("ClearFile");
                }
            }

            return bRes;
        }

        public bool Close() {
            bool bRes = false;

            try {
                if (mListener != null) {
                    // The listener is told first, with an empty name when the port was never
                    // created.
                    mListener.Close(mPort == null ? string.Empty : mPort.PortName);
                }

                // Stop joins the reader thread, so its loop has exited before the event, mutex,
                // file and port it uses are closed below.
                if (mThread != null) {
                    mThread.Stop();
                    mThread = null;
                }

                if (mReadEvent != null) {
                    mReadEvent.Close();
                    mReadEvent = null;
                }

                if (mFileMutex != null) {
                    mFileMutex.Close();
                    mFileMutex = null;
                }

                if (mFile != null) {
                    mFile.Close();
                    mFile = null;
                }

                // Setting mPort back to null is what lets a later Open succeed on this same
                // object.
                if (mPort != null) {
                    mPort.Close();
                    mPort = null;
                }
                bRes = true;
            } catch (Exception) {
            }

            return bRes;
        }

        /// <summary>
        /// Blocks until the calling thread owns the mutex shared with the reader thread.
        /// </summary>
        private void TakeFileMutex(string inString) {
            mFileMutex.WaitOne();
        }

        private void ReleaseFileMutex(string inString) {
            mFileMutex.ReleaseMutex();
        }

        /// <summary>
        /// Current write position of the capture file, read under the mutex; -1 when no file is
        /// open, and the long position is narrowed to int.
        /// </summary>
        public int FilePosition {
            get {
                int position = -1;
                bool bTaken = false;

                try {
                    if (mPort != null && mFile != null && mFileMutex != null) {
                        TakeFileMutex("FilePosition");
                        bTaken = true;
                        position = (int)mFile.Position;
                    }
                } catch (Exception) {
                } finally {
                    if (bTaken) {
                        ReleaseFileMutex("FilePosition");
                    }
                }

                return position;
            }
        }

        public bool IsFilePaused {
            get {
                bool bRes = false;

                try {
                    if (mPort != null) {
                        bRes = mThread.PauseFile;
                    }
                } catch (Exception) {
                }

                return bRes;
            }
        }

        public bool IsOpen {
            get {
                bool bRes = false;

                try {
                    bRes = (mPort != null && mPort.IsOpen);
                } catch (Exception) {
                }

                return bRes;
            }
        }

        public bool IsPaused {
            get {
                bool bRes = false;

                try {
                    if (mPort != null) {
                        bRes = mThread.Pause;
                    }
                } catch (Exception) {
                }

                return bRes;
            }
        }

        /// <summary>
        /// Overloads without a file name capture nothing; flag value 0 means the file is created or
        /// overwritten and capture starts running.
        /// </summary>
        public bool Open(string inInitString) {
            return Open(inInitString, null, 0);
        }

        public bool Open(string inInitString, UserLogic.Interfaces.eSerialStartFlags inFlags) {
            return Open(inInitString, null, inFlags);
        }

        public bool Open(string inInitString, string inFileName) {
            return Open(inInitString, inFileName, 0);
        }

        public bool Open(string inInitString, string inFileName, UserLogic.Interfaces.eSerialStartFlags inFlags) {
            bool bRes = false;
            try {
                // Only the first Open does anything; calling it again while open returns false and
                // leaves the existing port as it is.
                if (mPort == null) {
                    mPort = new SerialPort(mPortName);
                    if (inFileName != null && inFileName.Trim() != string.Empty) {
                        // With AppendFile set, bytes are added to an existing file; otherwise the
                        // file is created or truncated.
                        mFile = new FileStream(inFileName, ((inFlags & eSerialStartFlags.AppendFile) != 0 ? FileMode.Append : FileMode.Create));
                    }
                    mFileMutex = new Mutex();
                    mReadEvent = new ManualResetEvent(false);
                    mThread = new ReaderThread();
                    mThread.Create(mPort, mListener, mFile, mFileMutex, mReadEvent);

                    // PauseFile is set before the thread starts, so with that flag no byte reaches
                    // the file until ResumeFile.
                    if ((inFlags & eSerialStartFlags.PauseFile) != 0) {
                        mThread.PauseFile = true;
                    }

                    if (mListener != null) {
                        mListener.Open(mPort.PortName);
                    }
                    // The port opens only after the listener's open notification and before the
                    // reader starts polling it.
                    mPort.Open();

                    mThread.Start();
                    bRes = true;
                }
            } catch (Exception) {
                // Any failure tears down whatever was built, including a close notification to the
                // listener, and resets mPort so Open can be retried.
                Close();
            }

            return bRes;
        }

        public bool Pause() {
            bool bRes = false;

            try {
                if (mPort != null && mThread != null) {
                    // With Pause set the reader stops taking bytes from the port, so incoming data
                    // stays in the port's own buffer. Taking the mutex before flushing waits for
                    // any file write in progress.
                    mThread.Pause = true;
                    bRes = true;

                    if (mFileMutex != null) {
                        TakeFileMutex("Pause");
                        mFile.Flush();
                    }
                }
            } catch (Exception) {
            } finally {
                if (mFileMutex != null) {
                    ReleaseFileMutex("Pause");
                }
            }

            return bRes;
        }

        public bool PauseFile() {
            bool bRes = false;

            try {
                if (mPort != null && mThread != null) {
                    // Only file capture stops; the reader keeps draining the port and still fills
                    // an armed ReadBytes buffer, so bytes arriving meanwhile never reach the file.
                    mThread.PauseFile = true;

                    if (mFileMutex != null) {
                        TakeFileMutex("PauseFile");
                        mFile.Flush();
                    }
                    bRes = true;
                }
            } catch (Exception) {
            } finally {
                if (mFileMutex != null) {
                    ReleaseFileMutex("PauseFile");
                }
            }

            return bRes;
        }

        public string Port {
            get {
                return mPortName;
            }
        }

        public bool Resume() {
            bool bRes = false;

            try {
                if (mPort != null && mThread != null) {
                    mThread.Pause = false;
                    bRes = true;
                }
            } catch (Exception) {
            }

            return bRes;
        }

        public bool ResumeFile() {
            bool bRes = false;

            try {
                if (mPort != null && mThread != null) {
                    mThread.PauseFile = false;
                    bRes = true;
                }
            } catch (Exception) {
            }

            return bRes;
        }

        /// <summary>
        /// Writes synchronously on the caller's thread, bypassing the reader and the file; false
        /// when Open has not run or the write throws.
        /// </summary>
        public bool WriteBytes(byte[] inData, int inStart, int inLenght) {
            bool bRes = false;

            try {
                if (mPort != null) {
                    mPort.Write(inData, inStart, inLenght);
                    bRes = true;
                }
            } catch (Exception) {
            }

            return bRes;
        }

        public bool WriteBytes(byte[] inData) {
            bool bRes = false;

            try {
                bRes = WriteBytes(inData, 0, inData.Length);
            } catch (Exception) {
            }
            return bRes;
        }

        public bool WriteHexString(string inHexString) {
            bool bRes = false;

            try {
                // Parses the hex text with HexEncoding; any parse failure just returns false.
                byte[] bytes = HexEncoding.GetBytes(inHexString);
                bRes = WriteBytes(bytes);
            } catch (Exception) {
            }

            return bRes;
        }

        public bool WriteString(string inString) {
            bool bRes = false;

            try {
                if (mPort != null) {
                    mPort.Write(inString);
                    bRes = true;
                }
            } catch (Exception) {
            }

            return bRes;
        }

        public bool WriteFile(string inFileName) {
            bool bRes = false;
            byte[] file;

            try {
                // Loads the whole file into memory and sends it in one WriteBytes call.
                using (FileStream f = File.OpenRead(inFileName)) {
                    file = new byte[f.Length];
                    f.Read(file, 0, file.Length);
                }
                bRes = WriteBytes(file);
            } catch (Exception) {
            }

            return bRes;
        }

        public byte[] ReadBytes(int inMaxBytes, int inMaxTimeMS) {
            return ReadBytes(null, inMaxBytes, inMaxTimeMS);
        }

        public byte[] ReadBytes(byte inSyncByte, int inMaxBytes, int inMaxTimeMS) {
            return ReadBytes((byte?)inSyncByte, inMaxBytes, inMaxTimeMS);
        }

        /// <summary>
        /// Arms the reader's buffer, waits until it is full or the time runs out, then returns what
        /// arrived. Sizes of zero or less take the caps of 1048576 bytes and 30000 ms. With
        /// inMaxBytes 4 and 3 bytes received before the timeout, the result is a 3-byte array, and
        /// no data gives an empty array. Null means the port is closed or another read is already
        /// armed.
        /// </summary>
        private byte[] ReadBytes(byte? inSyncByte, int inMaxBytes, int inMaxTimeMS) {
            byte[] data = null;
            if (IsOpen) {
                // Reset before arming so a signal left by an earlier read cannot end this wait at
                // once.
                mReadEvent.Reset();
                inMaxBytes = (inMaxBytes > 0 ? Math.Min(inMaxBytes, 1048576) : 1048576);
                inMaxTimeMS = (inMaxTimeMS > 0 ? Math.Min(inMaxTimeMS, 30000) : 30000);

                byte[] dst = new byte[inMaxBytes];
                if (mThread.SetReadBuffer(inSyncByte, dst, inMaxBytes)) {
                    mReadEvent.WaitOne(inMaxTimeMS, true);

                    // ClearBuffer disarms the reader under its lock, so no more bytes land in dst
                    // after the count is taken.
                    int length = mThread.ClearBuffer();

                    data = new byte[(length)];
                    Array.Copy(dst, data, length);
                }
            }

            return data;
        }

        public string ReadHexString(int inMaxBytes, int inMaxTimeMS) {
            return ReadHexString(null, inMaxBytes, inMaxTimeMS);
        }

        public string ReadHexString(byte inSyncByte, int inMaxBytes, int inMaxTimeMS) {
            return ReadHexString((byte?)inSyncByte, inMaxBytes, inMaxTimeMS);
        }

        private string ReadHexString(byte? inSyncByte, int inMaxBytes, int inMaxTimeMS) {
            byte[] bytes = ReadBytes(inSyncByte, inMaxBytes, inMaxTimeMS);
            string ret = null;

            if (bytes != null) {
                ret = HexEncoding.ToString(bytes);
            }
            return ret;
        }

        /// <summary>
        /// Owns the polling thread. Pause and PauseFile are plain fields set by the outer class and
        /// read by the loop on each pass.
        /// </summary>
        private class ReaderThread {
            private const int kMaxBuffer = 128;
            private const int kMSSleep = 10;
            /// <summary>
            /// The file is flushed each time the running byte total crosses a multiple of this.
            /// </summary>
            private const int kFlushBuffer = 1024;
            /// <summary>
            /// Largest chunk taken from the port per poll, and also the progress step: the listener
            /// is notified each time the total crosses a multiple of 128.
            /// </summary>
            private const int kMsgSize = 128;

            private SerialPort mPort;
            private FileStream mFile;
            private Mutex mFileMutex;
            private ManualResetEvent mReadEvent;
            private Thread mThread;
            private ICOMListener mListener;

            private byte mSync;
            private byte[] mData;
            private int mSyncPos;
            private int mMaxDataSize;

            /// <summary>
            /// True while a ReadBytes call has a buffer armed; SetReadBuffer refuses to arm a
            /// second one.
            /// </summary>
            private bool mReadToBuffer;
            private int mBufferReadData;
            private bool mSyncComplete;

            public bool Pause;
            public bool PauseFile;

            private bool mStop;
            private readonly object mBufferLock = new object();

            /// <summary>
            /// With a sync byte, nothing is stored until that byte arrives; without one,
            /// mSyncComplete starts true and storing begins with the first byte. Returns false when
            /// a read is already armed.
            /// </summary>
            public bool SetReadBuffer(byte? inSyncByte, byte[] ioData, int inMaxSize) {
                bool bRes = false;

                if (mReadToBuffer == false) {
                    mBufferReadData = 0;
                    mData = ioData;

                    if (inSyncByte != null) {
                        mSync = inSyncByte.Value;
                        mSyncComplete = false;
                    } else {
                        mSyncComplete = true;
                    }

                    mMaxDataSize = inMaxSize;
                    mSyncPos = 0;
                    mReadToBuffer = true;
                    bRes = true;
                }

                return bRes;
            }

            public int ClearBuffer() {
                lock (mBufferLock) {
                    mReadToBuffer = false;
                    int readData = mBufferReadData;
                    mBufferReadData = 0;
                    mData = null;
                    mMaxDataSize = 0;

                    return readData;
                }
            }

            public void Create(SerialPort inPort, ICOMListener inListener, FileStream inStream, Mutex inFileMutex, ManualResetEvent inReadEvent) {
                mPort = inPort;
                mFile = inStream;
                mFileMutex = inFileMutex;
                mReadEvent = inReadEvent;
                mListener = inListener;
            }

            /// <summary>
            /// Stops any running thread first so only one reader loop exists, then clears the stop
            /// flag.
            /// </summary>
            public void Start() {
                Stop();
                mStop = false;
                mThread = new Thread(new ThreadStart(this.Read));
                mThread.Start();
            }

            /// <summary>
            /// Joins the thread after setting mStop; the loop checks the flag once per pass, after
            /// each 10 ms sleep.
            /// </summary>
            public void Stop() {
                mStop = true;
                if (mThread != null) {
                    mThread.Join();
                    mThread = null;
                }
            }

            private void TakeFileMutex(string inString) {
                mFileMutex.WaitOne();
            }

            private void ReleaseFileMutex(string inString) {
                mFileMutex.ReleaseMutex();
            }

            private void Read() {
                int count;
                byte[] buffer = new byte[kMsgSize];
                int totalCounter = 0;
                int totalFlush = 0;
                int lastMsg = 0;

                while (mStop == false) {
                    if (Pause == false) {
                        try {
                            count = mPort.BytesToRead;
                            if (count > 0) {
                                // BytesToRead is checked first so Read is not called with nothing
                                // waiting; a read error counts as zero bytes.
                                count = Math.Min(kMsgSize, count);

                                mPort.Read(buffer, 0, count);
                            }
                        } catch (Exception) {
                            count = 0;
                        }
                        if (count > 0) {
                            // Progress events and flushes are tied to file writes, so with
                            // PauseFile set or no file, the listener hears nothing.
                            if (!PauseFile && mFile != null) {
                                TakeFileMutex("ReaderThread::Read");
                                try {
                                    mFile.Write(buffer, 0, count);
                                    totalCounter += count;
                                    // Integer division detects crossing a 128-byte boundary: a
                                    // total going from 100 to 228 changes 100/128 = 0 to 228/128 =
                                    // 1, so one event fires, while 10 to 100 fires none.
                                    if ((totalCounter / kMsgSize) != lastMsg) {
                                        if (mListener != null) {
                                            mListener.DataRecieved(mPort.PortName, totalCounter, mReadToBuffer);
                                        }
                                        lastMsg = (totalCounter / kMsgSize);
                                    }

                                    if ((totalCounter / kFlushBuffer) != totalFlush) {
                                        mFile.Flush();
                                        totalFlush = (totalCounter / kFlushBuffer);
                                    }
                                } catch (Exception) {
                                } finally {
                                    if (mFileMutex != null) {
                                        ReleaseFileMutex("ReaderThread::Read");
                                    }
                                }
                            }

                            lock (mBufferLock) {
                                if (mReadToBuffer) {
                                    // fill data only if its not full
                                    if (mBufferReadData < mMaxDataSize) {
                                        int bytesRead = 0;

                                        // try to look for sync character
                                        if (!mSyncComplete) {
                                            // Scans only until the first sync byte, and copying
                                            // starts at its index, so the sync byte itself is the
                                            // first stored byte. With count 5 and the sync byte at
                                            // index 2, bytes 2 to 4 are stored; a chunk without it
                                            // stores nothing.
                                            for (int i = 0; !mSyncComplete && i < count; i++) {
                                                if (buffer[i] == mSync) {
                                                    bytesRead = i;
                                                    mSyncComplete = true;
                                                }
                                            }
                                        }

                                        // fill data
                                        if (mSyncComplete) {
                                            // Copies no more than the room left, so bytes of this
                                            // chunk beyond mMaxDataSize are dropped, then wakes
                                            // the waiting ReadBytes once the buffer is full.
                                            int lenToCopy = Math.Min(count - bytesRead, mMaxDataSize - mBufferReadData);
                                            Array.Copy(buffer, bytesRead, mData, mBufferReadData, lenToCopy);
                                            mBufferReadData += lenToCopy;
                                            if (mBufferReadData >= mMaxDataSize) {
                                                mReadEvent.Set();
                                            }
                                        }
                                    } else {
                                        mReadEvent.Set();
                                    }
                                }
                            }
                        }
                    }
                    Thread.Sleep(kMSSleep);
                }
            }
        }
    }
}
