/*
 * Reads rows out of one byte array that holds a fixed-width area of 4-byte offsets followed by a
 * variable-length value area, and exposes them through IDataReader. The constructor cuts the array
 * into two read-only MemoryStreams at the header's start-of-data and start-of-var-data positions.
 * For a field, the reader finds the current row's slot for the column with GetPtrAddress and reads
 * the Int32 offset stored there. An offset of -1 means null; any other offset is used to seek the
 * value stream, and the value is decoded by the column type that BinTableHeader reports. Typed
 * getters go through SetupData, which checks the type and positions the shared value reader, so
 * their read must follow it directly, and Read must move to a row before any value is read.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace BinTable
{
    /// <summary>
    /// Forward-only over a single result set: NextResult always returns false and Depth is always
    /// 0.
    /// </summary>
    public class BinTableDataReader : IDataReader
    {
        /// <summary>
        /// Starts at -1 so the first Read moves to row 0; every slot address is computed from it,
        /// so a getter called before any Read works out a negative address.
        /// </summary>
        private int mCurrentRowIndex = -1;
        BinTableHeader mBinTableHeader;
        /// <summary>
        /// Holds only the slot area, so positions in it are relative to mStartOfData and address 0
        /// is the first slot of row 0.
        /// </summary>
        MemoryStream mDataStream;
        /// <summary>
        /// Holds everything from mStartOfVarData to the end of the array; the offsets stored in
        /// slots are positions within this stream, not within the whole array.
        /// </summary>
        MemoryStream mVarDataStream;
        int mRowSize;
        /// <summary>
        /// Each reader reads at its stream's current position, and every getter sets that position
        /// before reading, so no getter relies on where an earlier call left it.
        /// </summary>
        BinaryReader mBinaryVarDataReader;
        BinaryReader mBinaryDataReader;
        /// <summary>
        /// Both streams wrap inData without copying it and are not writable; mStartOfVarData must
        /// not be below mStartOfData, or the first MemoryStream constructor throws on the negative
        /// length.
        /// </summary>
        internal BinTableDataReader(byte[] inData, BinTableHeader inBinTableHeader)
        {
            mBinTableHeader = inBinTableHeader;
            mDataStream = new MemoryStream(inData,
                mBinTableHeader.mStartOfData, mBinTableHeader.mStartOfVarData - mBinTableHeader.mStartOfData,
                false, false);
            mDataStream.Flush();
            mVarDataStream = new MemoryStream(inData,
                mBinTableHeader.mStartOfVarData, inData.Length - mBinTableHeader.mStartOfVarData,
                false, false);
            mDataStream.Flush();
            mBinaryVarDataReader = new BinaryReader(mVarDataStream);
            mBinaryDataReader = new BinaryReader(mDataStream);

            // Every row is taken to have the same size. For example, 1200 bytes of data over 100
            // items gives 12 bytes per row, which is three 4-byte offsets. If mNumOfDataItems is
            // zero there are no rows and the row size is left at zero.
            mRowSize = mBinTableHeader.mNumOfDataItems == 0 ? 0
                : mBinTableHeader.mLengthOfData / mBinTableHeader.mNumOfDataItems;
        }
        #region IDataReader Members

        /// <summary>
        /// -1 tells callers that no rows were inserted, updated or deleted through this reader.
        /// </summary>
        public int RecordsAffected
        {
            get { return -1; }
        }

        /// <summary>
        /// Stays false even after Close or Dispose, so it cannot show whether the streams are still
        /// open.
        /// </summary>
        public bool IsClosed
        {
            get { return false; }
        }

        public bool NextResult()
        {
            return false;
        }

        /// <summary>
        /// Does nothing; only Dispose closes the two streams.
        /// </summary>
        public void Close()
        {
        }

        /// <summary>
        /// Increments first, then compares with mNumOfDataItems: with 3 items the calls return
        /// true, true, true, then false, and each further call keeps increasing the index.
        /// </summary>
        public bool Read()
        {
            return (++this.mCurrentRowIndex < mBinTableHeader.mNumOfDataItems);
        }

        public int Depth
        {
            get { return 0; }
        }

        /// <summary>
        /// Column names and types are available from GetName, GetFieldType and GetDataTypeName
        /// instead.
        /// </summary>
        public DataTable GetSchemaTable()
        {
            throw new NotSupportedException();
        }

        #endregion
        #region IDisposable Members

        /// <summary>
        /// Closes both streams that the two BinaryReaders read through; the readers themselves are
        /// not closed separately.
        /// </summary>
        public void Dispose()
        {
            mDataStream.Close();
            mVarDataStream.Close();
        }

        #endregion
        #region IDataRecord Members

        /// <summary>
        /// Accepts a column typed Int32 or Int: for an Int column the first SetupData call fails
        /// the type check and the second succeeds. A null value, a wrong type or an index past the
        /// last column all give 0, because SetupData catches its own exceptions and returns false.
        /// </summary>
        public int GetInt32(int i)
        {
            int result = 0;
            if (SetupData(i, eHeaderItemFieldType.Int32)
                || SetupData(i, eHeaderItemFieldType.Int))
            {
                result = mBinaryVarDataReader.ReadInt32();
            }
            return result;
        }
        /// <summary>
        /// Only UInt32 columns match; a null or mismatched column gives 0.
        /// </summary>
        public uint GetUInt32(int i)
        {
            uint result = 0;
            if (SetupData(i, eHeaderItemFieldType.UInt32))
            {
                result = mBinaryVarDataReader.ReadUInt32();
            }
            return result;
        }
        /// <summary>
        /// Looks the name up with GetOrdinal, so an unknown name throws IndexOutOfRangeException; a
        /// null field gives null from GetValue.
        /// </summary>
        public object this[string name]
        {
            get
            {
                int index = this.GetOrdinal(name);

                return this.GetValue(index);
            }
        }

        /// <summary>
        /// Explicit interface member, reached only through an IDataRecord or IDataReader reference;
        /// it behaves like GetValue.
        /// </summary>
        object IDataRecord.this[int i]
        {
            get
            {
                object result = null;
                if (i < mBinTableHeader.mColumns.Length)
                {
                    result = this.GetValue(i);
                }
                else
                {
                    throw new IndexOutOfRangeException("Could not find specified column in results");
                }
                return result;
            }
        }

        /// <summary>
        /// Unlike the typed getters, this returns null rather than a default for a null field, and
        /// it handles every type in GetObjectValue's switch. Only an index at or past
        /// mColumns.Length throws; a failure while decoding also gives null.
        /// </summary>
        public object GetValue(int i)
        {
            object result = null;
            if (i < mBinTableHeader.mColumns.Length)
            {
                int addressOfPtr = this.GetPtrAddress(i);
                result = this.GetObjectValue(addressOfPtr, i);
            }
            else
            {
                throw new IndexOutOfRangeException("Could not find specified column in results");
            }
            return result;
        }

        /// <summary>
        /// Reads the slot directly instead of going through SetupData, which treats -1 as an error.
        /// An index outside 0 to mColumns.Length - 1, or any failure while reading, gives false
        /// rather than throwing.
        /// </summary>
        public bool IsDBNull(int i)
        {
            bool result = false;
            try
            {
                if (i >= 0 && i < mBinTableHeader.mColumns.Length)
                {
                    mDataStream.Position = this.GetPtrAddress(i);
                    result = (mBinaryDataReader.ReadInt32() == -1);
                }
            }
            catch (Exception e)
            {
                e.ToString();
            }
            return result;
        }

        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
        {
            throw new NotSupportedException("GetBytes not supported.");
        }

        /// <summary>
        /// Only Tinyint columns match, read as a single byte.
        /// </summary>
        public byte GetByte(int i)
        {
            byte result = 0;
            if (SetupData(i, eHeaderItemFieldType.Tinyint))
            {
                result = mBinaryVarDataReader.ReadByte();
            }
            return result;
        }
        /// <summary>
        /// Throws for an index past the last column; a column type that ConvertDataTypeToType does
        /// not list gives null.
        /// </summary>
        public Type GetFieldType(int i)
        {
            Type result = null;
            if (i < mBinTableHeader.mColumns.Length)
            {
                result = this.ConvertDataTypeToType(mBinTableHeader.GetColumnType(i));
            }
            else
            {
                throw new IndexOutOfRangeException("Could not find specified column in results");
            }
            return result;
        }

        /// <summary>
        /// Money, Numeric and Smallmoney columns are read the same way as Decimal, as the 16 bytes
        /// that BinaryReader.ReadDecimal expects.
        /// </summary>
        public decimal GetDecimal(int i)
        {
            decimal result = decimal.Zero;
            if (SetupData(i, eHeaderItemFieldType.Decimal)
                || SetupData(i, eHeaderItemFieldType.Money)
                || SetupData(i, eHeaderItemFieldType.Numeric)
                || SetupData(i, eHeaderItemFieldType.Smallmoney))
            {
                result = mBinaryVarDataReader.ReadDecimal();
            }
            return result;
        }

        /// <summary>
        /// Fills no more than values.Length entries and no more than mNumOfHeaderItems, and returns
        /// how many it filled: an array of 5 over a 3-column table gets 3 values, and the rest of
        /// the array is left unchanged.
        /// </summary>
        public int GetValues(object[] values)
        {
            int result = 0;
            for (result = 0; result < values.Length && result < mBinTableHeader.mNumOfHeaderItems; result++)
            {
                values[result] = this.GetValue(result);
            }
            return result;
        }

        public string GetName(int i)
        {
            string result = string.Empty;
            if (i < mBinTableHeader.mColumns.Length)
            {
                result = mBinTableHeader.GetColumnName(i);
            }
            else
            {
                throw new IndexOutOfRangeException("Could not find specified column in results");
            }
            return result;

        }

        public int FieldCount
        {
            get { return mBinTableHeader.mNumOfHeaderItems; }
        }

        public long GetInt64(int i)
        {
            long result = 0;
            if (SetupData(i, eHeaderItemFieldType.Bigint))
            {
                result = mBinaryVarDataReader.ReadInt64();
            }
            return result;

        }

        /// <summary>
        /// Only Float columns match, read as an 8-byte double; a Real column holds a 4-byte single,
        /// which GetFloat does not support and GetValue reads with ReadSingle.
        /// </summary>
        public double GetDouble(int i)
        {
            double result = 0;
            if (SetupData(i, eHeaderItemFieldType.Float))
            {
                result = mBinaryVarDataReader.ReadDouble();
            }
            return result;

        }

        /// <summary>
        /// Bit and Boolean columns are one byte each, and ReadBoolean gives true for any nonzero
        /// byte.
        /// </summary>
        public bool GetBoolean(int i)
        {
            bool result = false;
            if (SetupData(i, eHeaderItemFieldType.Bit)
                || SetupData(i, eHeaderItemFieldType.Boolean))
            {
                result = mBinaryVarDataReader.ReadBoolean();
            }
            return result;
        }

        /// <summary>
        /// Reads 16 bytes and passes them to the Guid(byte[]) constructor, so the stored bytes must
        /// follow that constructor's byte order; a null or mismatched column gives Guid.Empty.
        /// </summary>
        public Guid GetGuid(int i)
        {
            Guid result = Guid.Empty;
            byte[] guidBytes = null;
            if (SetupData(i, eHeaderItemFieldType.Uniqueidentifier))
            {
                guidBytes = mBinaryVarDataReader.ReadBytes(16);
                result = new Guid(guidBytes);
            }

            return result;
        }


        /// <summary>
        /// The stored Int64 is taken as a tick count for the DateTime constructor, so the result
        /// has DateTimeKind.Unspecified; a null or mismatched column gives the default DateTime,
        /// which equals 0 ticks.
        /// </summary>
        public DateTime GetDateTime(int i)
        {
            DateTime result = new DateTime();
            long binaryRealDateTime = 0;
            if (SetupData(i, eHeaderItemFieldType.Datetime)
                || SetupData(i, eHeaderItemFieldType.Smalldatetime))
            {
                binaryRealDateTime = mBinaryVarDataReader.ReadInt64();
                result = new DateTime(binaryRealDateTime);
            }
            return result;
        }

        /// <summary>
        /// Compares names with ordinal, case-sensitive string equality and stops at the first
        /// match, so with duplicate names the lowest index wins; no match throws
        /// IndexOutOfRangeException.
        /// </summary>
        public int GetOrdinal(string name)
        {
            bool foundColumn = false;
            int result = -1;
            for (int i = 0; i < mBinTableHeader.mColumns.Length && !foundColumn; i++)
            {
                if (name == mBinTableHeader.GetColumnName(i))
                {
                    result = i;
                    foundColumn = true;
                }
            }
            if (!foundColumn)
            {
                throw new IndexOutOfRangeException("Could not find specified column in results");
            }
            return result;
        }

        /// <summary>
        /// Returns the enum member name in lower case, so Nvarchar gives "nvarchar"; an index past
        /// the last column gives an empty string rather than throwing.
        /// </summary>
        public string GetDataTypeName(int i)
        {
            string result = string.Empty;
            if (i < mBinTableHeader.mColumns.Length)
            {
                result = mBinTableHeader.GetColumnType(i).ToString().ToLower();
            }
            return result;
        }

        public float GetFloat(int i)
        {
            throw new NotSupportedException("GetFloat not supported.");
        }

        public IDataReader GetData(int i)
        {
            throw new NotSupportedException("GetData not supported.");
        }

        public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
        {
            throw new NotSupportedException("GetChars not supported.");
        }

        /// <summary>
        /// Accepts any column in the string family, because ValidateColumnType also lets a Text
        /// request match Char, Varchar, Nvarchar, Nchar, Ntext and String. The value is an Int32
        /// byte count followed by that many UTF-16 little-endian bytes, so a count of 10 decodes to
        /// 5 characters.
        /// </summary>
        public string GetString(int i)
        {
            string result = string.Empty;
            Int32 byteLength = 0;
            byte[] stringBytes = null;
            if (SetupData(i, eHeaderItemFieldType.Text))
            {
                byteLength = mBinaryVarDataReader.ReadInt32();

                stringBytes = mBinaryVarDataReader.ReadBytes(byteLength);

                result = Encoding.Unicode.GetString(stringBytes, 0, byteLength);
            }
            return result;
        }

        public char GetChar(int i)
        {
            throw new NotSupportedException("GetChar not supported.");
        }

        /// <summary>
        /// Only Smallint columns match, read as 2 bytes.
        /// </summary>
        public short GetInt16(int i)
        {
            short result = 0;
            if (SetupData(i, eHeaderItemFieldType.Smallint))
            {
                result = mBinaryVarDataReader.ReadInt16();
            }
            return result;
        }

        #endregion

        /// <summary>
        /// Maps a stored column type to the CLR type that GetFieldType reports; a type not listed
        /// gives null.
        /// </summary>
        private Type ConvertDataTypeToType(eHeaderItemFieldType inHeaderItemFieldType)
        {
            Type result = null;


            switch (inHeaderItemFieldType)
            {
                case eHeaderItemFieldType.Bit:
                case eHeaderItemFieldType.Boolean:
                    result = typeof(bool);
                    break;
                case eHeaderItemFieldType.Tinyint:
                    result = typeof(byte);
                    break;
                case eHeaderItemFieldType.Smallint:
                    result = typeof(short);
                    break;
                case eHeaderItemFieldType.Real:
                    result = typeof(float);
                    break;
                case eHeaderItemFieldType.Int:
                case eHeaderItemFieldType.Int32:
                    result = typeof(int);
                    break;
                case eHeaderItemFieldType.UInt32:
                    result = typeof(uint);
                    break;
                case eHeaderItemFieldType.Bigint:
                    result = typeof(long);
                    break;
                case eHeaderItemFieldType.Float:
                    result = typeof(double);
                    break;
                case eHeaderItemFieldType.Datetime:
                case eHeaderItemFieldType.Smalldatetime:
                    result = typeof(DateTime);
                    break;
                case eHeaderItemFieldType.Decimal:
                case eHeaderItemFieldType.Money:
                case eHeaderItemFieldType.Numeric:
                case eHeaderItemFieldType.Smallmoney:
                    result = typeof(Decimal);
                    break;
                case eHeaderItemFieldType.Uniqueidentifier:
                    result = typeof(Guid);
                    break;
                // Timestamp is reported as byte[], but GetObjectValue reads it as a fixed 8 bytes,
                // while the other binary types carry an Int32 length prefix.
                case eHeaderItemFieldType.Binary:
                case eHeaderItemFieldType.Image:
                case eHeaderItemFieldType.Timestamp:
                case eHeaderItemFieldType.Varbinary:
                    result = typeof(byte[]);
                    break;
                case eHeaderItemFieldType.Char:
                case eHeaderItemFieldType.Nchar:
                case eHeaderItemFieldType.Ntext:
                case eHeaderItemFieldType.Nvarchar:
                case eHeaderItemFieldType.Text:
                case eHeaderItemFieldType.Varchar:
                case eHeaderItemFieldType.String:
                    result = typeof(String);
                    break;
                case eHeaderItemFieldType.Sql_variant:
                    result = typeof(Object);
                    break;
                default:
                    break;
            }

            return result;
        }

        /// <summary>
        /// Each column slot is a 4-byte offset, so a slot's address is the row start plus four
        /// bytes per column: row 2 with a 12-byte row and column 1 gives 2 * 12 + 1 * 4 = 28. The
        /// result is a position in mDataStream, not in inData.
        /// </summary>
        private int GetPtrAddress(int inColumnIndex)
        {
            int sizeofRow = mCurrentRowIndex * mRowSize;
            int sizeofColumn = inColumnIndex * 4; // Ptr is 4 bytes long
            return sizeofRow + sizeofColumn;
        }
        /// <summary>
        /// Decodes one field by its declared type. It returns null for a -1 offset, for a type the
        /// switch does not list and for any exception, so GetValue cannot tell these cases apart.
        /// </summary>
        private object GetObjectValue(int inAddressOfPtr, int inColumnIndex)
        {
            object result = null;
            try
            {
                eHeaderItemFieldType type = mBinTableHeader.GetColumnType(inColumnIndex);
                mDataStream.Position = inAddressOfPtr;
                // Read the ptr value
                int returnedOffSet = mBinaryDataReader.ReadInt32();
                // -1 in a slot marks a null field; any other value is a position in
                // mVarDataStream.
                if (returnedOffSet != -1)
                {
                    mVarDataStream.Position = returnedOffSet;
                    switch (type)
                    {
                        case eHeaderItemFieldType.Bit:
                        case eHeaderItemFieldType.Boolean:
                            result = mBinaryVarDataReader.ReadBoolean();
                            break;
                        case eHeaderItemFieldType.Real:
                            result = mBinaryVarDataReader.ReadSingle();
                            break;
                        case eHeaderItemFieldType.Tinyint:
                            result = mBinaryVarDataReader.ReadByte();
                            break;
                        case eHeaderItemFieldType.Smallint:
                            result = mBinaryVarDataReader.ReadInt16();
                            break;
                        case eHeaderItemFieldType.Int:
                        case eHeaderItemFieldType.Int32:
                            result = mBinaryVarDataReader.ReadInt32();
                            break;
                        case eHeaderItemFieldType.UInt32:
                            result = mBinaryVarDataReader.ReadUInt32();
                            break;
                        case eHeaderItemFieldType.Bigint:
                            result = mBinaryVarDataReader.ReadInt64();
                            break;
                        case eHeaderItemFieldType.Float:
                            result = mBinaryVarDataReader.ReadDouble();
                            break;
                        case eHeaderItemFieldType.Datetime:
                        case eHeaderItemFieldType.Smalldatetime:
                            result = new DateTime(mBinaryVarDataReader.ReadInt64());
                            break;
                        case eHeaderItemFieldType.Decimal:
                        case eHeaderItemFieldType.Money:
                        case eHeaderItemFieldType.Numeric:
                        case eHeaderItemFieldType.Smallmoney:
                            result = mBinaryVarDataReader.ReadDecimal();
                            break;
                        case eHeaderItemFieldType.Timestamp:
                            result = mBinaryVarDataReader.ReadBytes(8);
                            break;
                        case eHeaderItemFieldType.Uniqueidentifier:
                            result = new Guid(mBinaryVarDataReader.ReadBytes(16));
                            break;
                        case eHeaderItemFieldType.Binary:
                        case eHeaderItemFieldType.Image:
                        case eHeaderItemFieldType.Varbinary:
                            // Values in the binary family carry an Int32 length prefix; ReadBytes
                            // returns fewer bytes if the stream ends first.
                            Int32 binlength = mBinaryVarDataReader.ReadInt32();
                            result = mBinaryVarDataReader.ReadBytes(binlength);
                            break;
                        case eHeaderItemFieldType.Char:
                        case eHeaderItemFieldType.Nchar:
                        case eHeaderItemFieldType.Ntext:
                        case eHeaderItemFieldType.Nvarchar:
                        case eHeaderItemFieldType.Text:
                        case eHeaderItemFieldType.Varchar:
                        case eHeaderItemFieldType.String:
                            // Encoding.GetString takes a byte count as its third argument, so
                            // passing the stored byte length decodes the whole payload.
                            Int32 byteLength = mBinaryVarDataReader.ReadInt32();
                            byte[] rawString = mBinaryVarDataReader.ReadBytes(byteLength);
                            int charLength = byteLength;  //for Unicode only
                            result = Encoding.Unicode.GetString(rawString, 0, charLength);
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    result = null;
                }
            }
            catch (Exception e)
            {
                e.ToString();
            }
            return result;
        }

        /// <summary>
        /// Checks the index and the type, reads the row's slot and seeks mVarDataStream to the
        /// value, returning true only when the caller may read. An index at or past the last
        /// column, a wrong type or a null slot each raises an exception that is caught here, so
        /// each gives false and the caller keeps its default. Because the value reader is shared,
        /// the caller must read right after a true result.
        /// </summary>
        private bool SetupData(int inColumnIndex, eHeaderItemFieldType inHeaderItemFieldType)
        {
            bool containsData = false;
            try
            {
                int addressOfPtr = 0;
                int returnedOffSet = -1;

                if (inColumnIndex < mBinTableHeader.mColumns.Length
                    && ValidateColumnType(inColumnIndex,inHeaderItemFieldType))
                {
                    addressOfPtr = this.GetPtrAddress(inColumnIndex);
                    mDataStream.Position = addressOfPtr;
                    returnedOffSet = mBinaryDataReader.ReadInt32();
                    if (returnedOffSet != -1)
                    {
                        mVarDataStream.Position = returnedOffSet;
                        containsData = true;
                    }
                    else
                    {
                        throw new NullReferenceException("Data is Null. This method or property cannot be called on Null values.");
                    }
                }
                else
                {
                    throw new InvalidCastException("Specified cast is not valid.");
                }


            }
            catch (Exception e)
            {
                e.ToString();
            }
            return containsData;
        }

        /// <summary>
        /// Besides an exact match, a Text request accepts any string-family column and a Binary
        /// request accepts Varbinary, Binary and Image, so GetString serves all string columns
        /// while the other getters need their exact types.
        /// </summary>
        private bool ValidateColumnType(int inColumnIndex, eHeaderItemFieldType inHeaderItemFieldType)
        {
            bool isValid = false;
            if (mBinTableHeader.GetColumnType(inColumnIndex) == inHeaderItemFieldType)
            {
                isValid = true;
            }
            else if (inHeaderItemFieldType  == eHeaderItemFieldType.Text &&
                (mBinTableHeader.GetColumnType(inColumnIndex) == eHeaderItemFieldType.Char ||
                mBinTableHeader.GetColumnType(inColumnIndex) == eHeaderItemFieldType.Varchar ||
                mBinTableHeader.GetColumnType(inColumnIndex) == eHeaderItemFieldType.Nvarchar ||
                mBinTableHeader.GetColumnType(inColumnIndex) == eHeaderItemFieldType.Nchar ||

                mBinTableHeader.GetColumnType(inColumnIndex) == eHeaderItemFieldType.Char ||
                mBinTableHeader.GetColumnType(inColumnIndex) == eHeaderItemFieldType.Ntext ||
                mBinTableHeader.GetColumnType(inColumnIndex) == eHeaderItemFieldType.Text ||
                mBinTableHeader.GetColumnType(inColumnIndex) == eHeaderItemFieldType.String))
            {
                isValid = true;
            }
            else if (inHeaderItemFieldType == eHeaderItemFieldType.Binary &&
                (mBinTableHeader.GetColumnType(inColumnIndex) == eHeaderItemFieldType.Varbinary ||
                mBinTableHeader.GetColumnType(inColumnIndex) == eHeaderItemFieldType.Binary ||
                mBinTableHeader.GetColumnType(inColumnIndex) == eHeaderItemFieldType.Image))
            {
                isValid = true;
            }

            return isValid;
        }
      
    }
}
