/*
 * Password-based Rijndael encryption for strings and files. Each use generates a random 32-byte
 * salt and an IV and writes them in front of the ciphertext, then derives the key from the
 * password and salt with Rfc2898DeriveBytes, so a reader needs only the password, the iteration
 * count and the block length. Strings go through Encrypt and Decrypt as Base64. Files go through
 * the stream classes: EncryptedFileStream wraps a CBC CryptoStream, and
 * SeekableEncryptedFileStream XORs data with a position-based keystream so it can be read at any
 * offset.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Security.Cryptography;

namespace SurveyToGo.Logic
{
	public static class SimpleEncryption
	{
		/// <summary>
		/// Sizes are in bits, and every byte array derived from them divides by 8, which gives a
		/// 16-byte IV and a 32-byte salt and key at the defaults.
		/// </summary>
		private const int kBlockLength = 128;
		private const int kKeyLength = 256;
		private const int kIterations = 1000;

		private const CipherMode kCiperMode = CipherMode.CBC;
		private const PaddingMode kPaddingMode = PaddingMode.PKCS7;

		public static byte[] GenerateRandom(int inSizeInBits)
		{
			// Bits are divided by 8 with truncation, so a size that is not a multiple of 8 loses
			// its remainder; 12, for example, gives 1 byte.
			byte[] lRandomBytes = new byte[inSizeInBits / 8];
			new RNGCryptoServiceProvider().GetBytes(lRandomBytes);
			return lRandomBytes;
		}

		public static bool EncryptFile(string inSource, string inTarget, string inPassword, bool inSeekable = false, int inIterations = kIterations, int inBlockLength = kBlockLength)
		{
			bool lRetVal = true;
			try
			{
				using (FileStream lSource = new FileStream(inSource, FileMode.Open, FileAccess.Read))
				{
					// The stream constructor writes the salt and IV header to inTarget at once;
					// this flag must match the one later passed to DecryptFile, because the two
					// formats differ after the header.
					using (EncryptedFileStreamBase lTarget = inSeekable ? (EncryptedFileStreamBase)new SeekableEncryptedFileStream(inTarget, false, inPassword, inIterations, inBlockLength) : new EncryptedFileStream(inTarget, false, inPassword, inIterations, inBlockLength))
					{
						Utils.CopyStream(lSource, lTarget);
					}
				}
			}
			catch (Exception)
			{
				lRetVal = false;
			}

			return lRetVal;
		}


		public static bool DecryptFile(string inSource, string inTarget, string inPassword, bool inSeekable = false, int inIterations = kIterations, int inBlockLength = kBlockLength)
		{
			bool lRetVal = true;
			try
			{
				// The target is created or truncated before the encrypted source is opened, so a
				// failure can leave an empty or partial target file.
				using (FileStream lTarget = new FileStream(inTarget, FileMode.Create))
				{
					using (EncryptedFileStreamBase lSource = inSeekable ? (EncryptedFileStreamBase)new SeekableEncryptedFileStream(inSource, true, inPassword, inIterations, inBlockLength) : new EncryptedFileStream(inSource, true, inPassword, inIterations, inBlockLength))
					{
					Utils.CopyStream(lSource, lTarget);
					}
				}
			}
			catch (Exception)
			{
				lRetVal = false;
			}

			return lRetVal;
		}

		public static bool Encrypt(string inValue, string inPassword, out string outEncrypted, int inIterations = kIterations, int inBlockLength = kBlockLength)
		{
			var lRetVal = false;
			outEncrypted = null;
			try
			{
				// These bytes are the PBKDF2 salt, not the key itself; because they are random on
				// each call, the same value and password encrypt differently every time.
				var lKeyStringBytes = GenerateRandom(kKeyLength);
				var lIvStringBytes = GenerateRandom(inBlockLength);
				var lPlainTextBytes = Encoding.UTF8.GetBytes(inValue);
				var lPassword = new Rfc2898DeriveBytes(inPassword, lKeyStringBytes, inIterations);
				var lKeyBytes = lPassword.GetBytes(kKeyLength / 8);
				using (var lSymmetricKey = new RijndaelManaged())
				{
					lSymmetricKey.BlockSize = inBlockLength;
					lSymmetricKey.Mode = kCiperMode;
					lSymmetricKey.Padding = kPaddingMode;
					using (var lEncryptor = lSymmetricKey.CreateEncryptor(lKeyBytes, lIvStringBytes))
					{
						using (MemoryStream lMemoryStream = new MemoryStream())
						{
							// Layout before Base64 is the salt (32 bytes), the IV (inBlockLength/8
							// bytes) and then the ciphertext; Decrypt splits it at the same
							// offsets.
							lMemoryStream.Write(lKeyStringBytes, 0, lKeyStringBytes.Length);
							lMemoryStream.Write(lIvStringBytes, 0, lIvStringBytes.Length);
							using (CryptoStream lCryptoStream = new CryptoStream(lMemoryStream, lEncryptor, CryptoStreamMode.Write))
							{
								lCryptoStream.Write(lPlainTextBytes, 0, lPlainTextBytes.Length);

								// FlushFinalBlock writes the PKCS7-padded last block, so reading
								// the memory stream before it would miss that block.
								lCryptoStream.FlushFinalBlock();
								var cipherTextBytes = lMemoryStream.ToArray();
								lMemoryStream.Close();
								lCryptoStream.Close();
								outEncrypted = Convert.ToBase64String(cipherTextBytes);
								lRetVal = true;
							}
						}
					}
				}
			}
			catch
			{
				// On failure outEncrypted holds a placeholder text, so callers must check the
				// return value rather than the output.
				outEncrypted = "[Failed to Encrypt]";
			}

			return lRetVal;
		}

		public static bool Decrypt(string cipherText, string passPhrase, out string outDecrypted, int inIterations = kIterations, int inBlockLength = kBlockLength)
		{
			var lRetVal = false;
			outDecrypted = null;
			try
			{
				byte[] cipherBytes = Convert.FromBase64String(cipherText);
				// Example at the defaults: 80 decoded bytes split into 32 salt, 16 IV and 32
				// ciphertext bytes; with under 48 bytes the size goes negative and the catch
				// reports failure.
				byte[] keyStringBytes = new byte[kKeyLength / 8]; // 32 Bytes
				byte[] ivStringBytes = new byte[inBlockLength / 8]; // for a block size of 256 we need 32 Bytes
				byte[] cipherTextBytes = new byte[cipherBytes.Length - ivStringBytes.Length - keyStringBytes.Length];

				Buffer.BlockCopy(cipherBytes, 0, keyStringBytes, 0, keyStringBytes.Length);
				Buffer.BlockCopy(cipherBytes, keyStringBytes.Length, ivStringBytes, 0, ivStringBytes.Length);
				Buffer.BlockCopy(cipherBytes, keyStringBytes.Length + ivStringBytes.Length, cipherTextBytes, 0, cipherTextBytes.Length);

				// The iterations and block length must match those used by Encrypt, because both
				// the derived key and the IV length depend on them.
				var password = new Rfc2898DeriveBytes(passPhrase, keyStringBytes, inIterations);
				byte[] keyBytes = password.GetBytes(kKeyLength / 8); // 32 Bytes

				using (var lSymmetricKey = new RijndaelManaged())
				{
					lSymmetricKey.BlockSize = inBlockLength; // for a block size of 256 we need 32 Bytes
					lSymmetricKey.Mode = kCiperMode;
					lSymmetricKey.Padding = kPaddingMode;
					using (var lDecryptor = lSymmetricKey.CreateDecryptor(keyBytes, ivStringBytes))
					{
						using (MemoryStream lMemoryStream = new MemoryStream(cipherTextBytes))
						{

							using (CryptoStream lCryptoStream = new CryptoStream(lMemoryStream, lDecryptor, CryptoStreamMode.Read))
							{
								// The ciphertext length bounds the plaintext, since PKCS7 padding
								// only adds bytes; the count returned by Read decides how many
								// bytes are decoded.
								byte[] lPlainTextBytes = new byte[cipherTextBytes.Length];
								int lDecryptedByteCount = lCryptoStream.Read(lPlainTextBytes, 0, lPlainTextBytes.Length);
								lMemoryStream.Close();
								lCryptoStream.Close();
								outDecrypted = Encoding.UTF8.GetString(lPlainTextBytes, 0, lDecryptedByteCount);
								lRetVal = true;
							}
						}
					}
				}
			}
			catch
			{
				outDecrypted = "[Failed to Decrypt]";
			}

			return lRetVal;
		}

		/// <summary>
		/// Base for both file formats: the constructor handles the header and the key, then calls
		/// CreateEncryption so the subclass sets mTransform, mCryptoStream and mBaseStream; the
		/// Stream members forward to mBaseStream.
		/// </summary>
		public abstract class EncryptedFileStreamBase : Stream
		{
			protected abstract void CreateEncryption(bool inRead, int inBlockLength, byte[] keyBytes, byte[] ivStringBytes);
			protected ICryptoTransform mTransform;
			protected CryptoStream mCryptoStream;
			protected FileStream mFileStream;
			protected Stream mBaseStream;
			/// <summary>
			/// Header length hidden from Length, Position and Seek: 32 salt bytes plus the IV,
			/// which is 48 at the default block length.
			/// </summary>
			protected int mPositionOffset;

			public EncryptedFileStreamBase(string path, bool inRead, string inPassword, int inIterations = kIterations, int inBlockLength = kBlockLength)
			{
				byte[] lKeyStringBytes;
				byte[] lIvStringBytes;
				if (inRead)
				{
					mFileStream = new FileStream(path, FileMode.Open);
					// Reading expects the header at the start of the file, in the order written
					// below: salt, then IV.
					lKeyStringBytes = GetArray(mFileStream, kKeyLength / 8); // 32 Bytes
					lIvStringBytes = GetArray(mFileStream, inBlockLength / 8);
				}
				else
				{
					mFileStream = new FileStream(path, FileMode.Create);
					lKeyStringBytes = SimpleEncryption.GenerateRandom(kKeyLength); // 32 Bytes
					lIvStringBytes = GenerateRandom(inBlockLength);
					mFileStream.Write(lKeyStringBytes, 0, lKeyStringBytes.Length);
					mFileStream.Write(lIvStringBytes, 0, lIvStringBytes.Length);
					mFileStream.Flush();
				}
				mPositionOffset = lKeyStringBytes.Length + lIvStringBytes.Length;
				var lPassword = new Rfc2898DeriveBytes(inPassword, lKeyStringBytes, inIterations);
				byte[] keyBytes = lPassword.GetBytes(kKeyLength / 8); // 32 Bytes
				CreateEncryption(inRead, inBlockLength, keyBytes, lIvStringBytes);
			}

			public override void Close()
			{
				// For the CBC writer, closing the CryptoStream writes its final padded block
				// before the file is closed.
				mCryptoStream.Close();
				mFileStream.Close();
			}

			protected static byte[] GetArray(FileStream inStream, int inLength)
			{
				// Reads until inLength bytes arrive or the stream ends; on a short file the
				// remaining bytes stay zero.
				var lRetVal = new byte[inLength];
				var lLeft = inLength;
				var lPosition = 0;
				do
				{
					var lLength = inStream.Read(lRetVal, lPosition, inLength - lPosition);
					if (lLength <= 0)
						break;
					lPosition = lPosition + lLength;
					lLeft = lLeft - lLength;
				} while (lLeft > 0);

				return lRetVal;
			}

			public override void Write(byte[] array, int offset, int count)
			{
				mBaseStream.Write(array, offset, count);
			}

			public override void WriteByte(byte value)
			{
				mBaseStream.WriteByte(value);
			}

			public override bool CanRead
			{
				get { return this.mBaseStream.CanRead; }
			}

			public override bool CanSeek
			{
				get { return this.mBaseStream.CanSeek; }
			}

			public override bool CanWrite
			{
				get { return this.mBaseStream.CanWrite; }
			}

			public override long Length
			{
				// Length and Position subtract the header, so callers see payload offsets; a raw
				// position of 48 reads as 0.
				get { return this.mBaseStream.Length - mPositionOffset; }
			}

			public override long Position
			{
				get
				{ return this.mBaseStream.Position - mPositionOffset; }
				set
				{
					mBaseStream.Position = value + mPositionOffset;
				}
			}

			public override void Flush()
			{
				this.mBaseStream.Flush();
			}

			public override void SetLength(long value)
			{
				this.mBaseStream.SetLength(value);
			}

			public override int Read(byte[] buffer, int offset, int count)
			{
				return this.mBaseStream.Read(buffer, offset, count);
			}

			/// <summary>
			/// Begin adds the header length; for Current and End, a move that Position + offset
			/// would put inside the header goes to the payload start instead.
			/// </summary>
			public override long Seek(long offset, SeekOrigin origin)
			{
				switch (origin)
				{
					case SeekOrigin.Begin:
						{
							return this.mBaseStream.Seek(offset + this.mPositionOffset, origin);
						}
					case SeekOrigin.Current:
					case SeekOrigin.End:
					default:
						{
							if (this.mBaseStream.Position + offset < this.mPositionOffset)
							{ 
								return this.mBaseStream.Seek(this.mPositionOffset, SeekOrigin.Begin); 
							}
							return this.mBaseStream.Seek(offset, origin);
						}
				}
			}
		}

		public class EncryptedFileStream : EncryptedFileStreamBase
		{
			public EncryptedFileStream(string path, bool inRead, string inPassword, int inIterations = kIterations, int inBlockLength = kBlockLength) : base(path, inRead, inPassword, inIterations, inBlockLength)
			{
			}
			protected override void CreateEncryption(bool inRead, int inBlockLength, byte[] keyBytes, byte[] ivStringBytes)
			{
				using (var lSymmetricKey = new RijndaelManaged())
				{
					lSymmetricKey.BlockSize = inBlockLength;
					lSymmetricKey.Mode = kCiperMode;
					lSymmetricKey.Padding = kPaddingMode;
					lSymmetricKey.Key = keyBytes;
					lSymmetricKey.IV = ivStringBytes;
					// Reading decrypts and writing encrypts through one CryptoStream over the
					// file, which sits just past the header once the base constructor has run.
					this.mTransform = inRead ? lSymmetricKey.CreateDecryptor() : lSymmetricKey.CreateEncryptor();
					this.mCryptoStream = new CryptoStream(mFileStream, mTransform, inRead ? CryptoStreamMode.Read : CryptoStreamMode.Write);
				}
				this.mBaseStream = this.mCryptoStream;
				// Zero because mBaseStream is now the CryptoStream rather than the file, so the
				// header is no longer subtracted.
				this.mPositionOffset = 0;
			}
		}

		public class SeekableEncryptedFileStream : EncryptedFileStreamBase
		{
			public SeekableEncryptedFileStream(string path, bool inRead, string inPassword, int inIterations = kIterations, int inBlockLength = kBlockLength) : base(path, inRead, inPassword, inIterations, inBlockLength)
			{
			}
			protected override void CreateEncryption(bool inRead, int inBlockLength, byte[] keyBytes, byte[] ivStringBytes)
			{
				using (RijndaelManaged lSymmetricKey = new RijndaelManaged())
				{
					lSymmetricKey.KeySize = kBlockLength; // for a block size of 256 we need 32 Bytes
					lSymmetricKey.Mode = CipherMode.ECB;
					lSymmetricKey.Padding = PaddingMode.None;
					lSymmetricKey.Key = keyBytes;
					lSymmetricKey.IV = ivStringBytes;
					// ECB without padding turns the transform into a raw block function; both
					// directions use the encryptor because cipher XORs data with encrypted counter
					// blocks, and XOR is its own inverse.
					this.mTransform = lSymmetricKey.CreateEncryptor();
					this.mCryptoStream = new CryptoStream(mFileStream, mTransform, inRead ? CryptoStreamMode.Read : CryptoStreamMode.Write);
				}
				// Reads and writes go straight to the file and keep the base header offset, so
				// Position equals the payload offset that cipher uses as its keystream position.
				this.mBaseStream = mFileStream;
			}

			private void cipher(byte[] buffer, int offset, int count, long streamPos)
			{
				// Keystream block n is the transform of a zeroed block holding the BitConverter
				// bytes of n, counted from 1. Example with 16-byte blocks at position 20: blockNum
				// is 2 and blockRel 4; 12 bytes XOR with block 2, then blockRel reaches 16, block
				// 3 is made and blockRel resets to 0.
				long blockNum = streamPos / mTransform.InputBlockSize + 1;
				long blockRel = streamPos % mTransform.InputBlockSize;

				byte[] blockKey = new byte[mTransform.InputBlockSize];
				byte[] pos = new byte[mTransform.InputBlockSize];

				bool first = false;
				for (int i = offset; i < offset + count; i++)
				{
					if (!first || blockRel % mTransform.InputBlockSize == 0)
					{
						BitConverter.GetBytes(blockNum).CopyTo(pos, 0);
						mTransform.TransformBlock(pos, 0, pos.Length, blockKey, 0);
						if (first) blockRel = 0;
						first = true;
						blockNum++;
					}

					buffer[i] ^= blockKey[blockRel];
					blockRel++;
				}
			}

			public override int Read(byte[] buffer, int offset, int count)
			{
				// Position is taken before reading, since Read advances it.
				long lPosition = this.Position;
				int lRetVal = this.mFileStream.Read(buffer, offset, count);
				this.cipher(buffer, offset, count, lPosition);
				return lRetVal;
			}

			public override void Write(byte[] buffer, int offset, int count)
			{
				// The caller's buffer is XORed in place before it is written, so its contents
				// change.
				this.cipher(buffer, offset, count, this.Position);
				this.mFileStream.Write(buffer, offset, count);
			}
		}

	}
}
