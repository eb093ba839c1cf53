/*
 * Buffers bytes written through the Stream API in a list of fixed 8 KB chunks, and ReadToMemory
 * drains them in order into unmanaged memory, dropping each chunk once it has been fully read. Two
 * running totals, one for bytes written and one for bytes read, locate the write position in the
 * last chunk and the read position in the first. Write and ReadToMemory share the chunk list and
 * totals under one lock, and each write raises Written so a consumer can drain. After SetClosed,
 * further writes throw ObjectDisposedException.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace SolroVik.AsyncProtocolHandler
{
	internal sealed class PluggableProtocolResponseOutputStream : Stream
	{
		/// <summary>
		/// Both positions are totals modulo this size, so it must not change while data is
		/// buffered.
		/// </summary>
		private const int kBufferSize = 8 * 1024;

		/// <summary>
		/// The oldest unread chunk is at index 0, and the chunk being filled is last.
		/// </summary>
		private readonly List<byte []> mBuffers = new List<byte []>();
		private readonly object mSync = new object();
		/// <summary>
		/// Modulo kBufferSize, this gives the fill position in the last chunk.
		/// </summary>
		private int mTotalWrittenCount;
		/// <summary>
		/// Modulo kBufferSize, this gives the read position in mBuffers[0].
		/// </summary>
		private int mTotalReadCount;
		private bool mIsClosed;

        public override bool CanRead
        {
            get { return (false); }
        }

        public override bool CanSeek
        {
            get { return (false); }
        }

        public override bool CanWrite
        {
            get { return (true); }
        }

        public override void Flush()
        {
        }

        public override long Length
        {
            get { throw new NotSupportedException(); }
        }

        public override long Position
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            Trace.WriteLine("writing " + count);
            if (mIsClosed)
                throw new ObjectDisposedException("OutputStream");

            if (buffer == null)
                throw new ArgumentNullException("buffer");
            if (offset < 0)
                throw new ArgumentOutOfRangeException("offset");
            // A count of zero is rejected as out of range.
            if (count <= 0 || offset + count > buffer.Length)
                throw new ArgumentOutOfRangeException("count");

            lock (mSync)
            {
                int written = 0;

                // For example, with 10000 bytes written the index is 1 and the cursor is 1808, so
                // up to 6384 bytes top up the last chunk.
                int bufferIndex = mTotalWrittenCount / kBufferSize;
                int cursor = mTotalWrittenCount - (bufferIndex * kBufferSize);

                // A cursor of zero means the last chunk is full or no chunk exists, so nothing is
                // topped up and the loop starts a new chunk.
                int currentWrite = (mBuffers.Count > 0 && cursor > 0) ? Math.Min(count, kBufferSize - cursor) : 0;
                if (currentWrite > 0)
                {
                    Array.Copy(buffer, offset, mBuffers[mBuffers.Count - 1], cursor, currentWrite);
                    written += currentWrite;

                    mTotalWrittenCount += currentWrite;
                }

                while (written < count)
                {
                    mBuffers.Add(new byte[kBufferSize]);

                    currentWrite = Math.Min(count - written, kBufferSize);
                    Array.Copy(buffer, offset + written, mBuffers[mBuffers.Count - 1], 0, currentWrite);
                    written += currentWrite;

                    mTotalWrittenCount += currentWrite;
                }
            }

            // Raised after the lock is released, on the writing thread, once the new bytes are
            // visible to ReadToMemory.
            var written_handler = Written;
            if (written_handler != null)
            {
                written_handler(this, EventArgs.Empty);
            }
        }

		public event EventHandler Written;

        internal int ReadToMemory(IntPtr ioMemory, int inCount)
        {
            lock (mSync)
            {
                Trace.WriteLine("reading " + inCount);
                int read = 0;

                // Copies at most inCount bytes and only what has been written. With nothing
                // pending it returns 0 without touching mBuffers.
                int leftToRead = (mTotalWrittenCount - mTotalReadCount);
                int toRead = Math.Min(leftToRead, inCount);

                int whole = mTotalReadCount / kBufferSize;
                int cursor = mTotalReadCount - (whole * kBufferSize);

                // For example, with 5000 bytes read, 20000 written and inCount 10000, 3192 bytes
                // finish the first chunk, which is then removed. The loop then copies 6808 bytes
                // from the next chunk and keeps it.
                int currentRead = Math.Min(toRead, kBufferSize - cursor);
                if (currentRead > 0)
                {
                    Marshal.Copy(mBuffers[0], cursor, ioMemory, currentRead);
                    read += currentRead;

                    mTotalReadCount += currentRead;

                    if (cursor + currentRead == kBufferSize)
                        mBuffers.RemoveAt(0);
                }

                while (read < toRead)
                {
                    currentRead = Math.Min(toRead - read, kBufferSize);
                    Marshal.Copy(mBuffers[0], 0, new IntPtr(ioMemory.ToInt64() + read), currentRead);
                    read += currentRead;

                    mTotalReadCount += currentRead;

                    // A partly read chunk stays at index 0, and the next call resumes inside it
                    // through mTotalReadCount.
                    if (currentRead == kBufferSize)
                        mBuffers.RemoveAt(0);

                }

                Trace.WriteLine("read " + read);
                return (read);
            }
        }

        /// <summary>
        /// Only Write checks this flag, so ReadToMemory still drains whatever remains after
        /// closing.
        /// </summary>
        internal void SetClosed()
        {
            lock (mSync)
            {
                mIsClosed = true;
            }
        }
	}
}
