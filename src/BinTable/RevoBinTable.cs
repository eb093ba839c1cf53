/*
 * Serializes a result set from an IDataReader into one byte array and decodes the header of such
 * an array. Create calls FillBinTable, which writes three kinds of data into a header stream:
 * fixed header fields, one record per column and one int32 pointer per cell. Names and cell values
 * go into a separate variable-data stream. GetData joins the two streams, header first, and every
 * stored pointer is relative to the start of the variable data, so decoding adds mStartOfVarData
 * to it. Load only keeps a given array, and GetDataReader decodes its header through
 * GetBinTableHeader, GetHeaderItems and GetName before passing both to BinTableDataReader.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Data.SqlClient;
using System.Data.SqlTypes;

namespace BinTable
{
	#region BinTableHeader
	/// <summary>
	/// Decoded form of the header block, filled field by field by GetBinTableHeader; beyond the
	/// fields it only indexes into mColumns.
	/// </summary>
	class BinTableHeader
	{
		//header structure:
		//---------------------------
		//[BinaryHeaderData][...COLUMS...]
		//BinaryStart: int32 - structure version,
		//                     int32 - pointer to start of data
		//					   int32 - pointer to start VarData
		//					   int32 - number of header items
		//					   int32 - number of data items
		//					   int32 - data items size
		//					   ptr   - offset of table name
		//COLUMNS: HeaderItem x N
		//---------------------------
		//Head item:
		//struct HeaderItem{
		//int32 - type
		//ptr   - offset of the column name
		//int32 - flags
		//int32 - data item size
		//};

		public int mStructVersion;
		/// <summary>
		/// Read through the pointer at byte 24, and left empty when that string can't be decoded.
		/// </summary>
		public string mTableName;

		/// <summary>
		/// One entry per column in result-set order; an entry stays null if GetHeaderItems stopped
		/// early.
		/// </summary>
		public BinTableHeaderItem[] mColumns;

		/// <summary>
		/// Byte offset where the cell pointers begin, just after the column records.
		/// </summary>
		public int mStartOfData;
		/// <summary>
		/// Bytes taken by cell pointers, rows × columns × 4; for example, 3 rows of 2 columns give
		/// 24.
		/// </summary>
		public int mLengthOfData;
		/// <summary>
		/// Absolute position where the variable data begins; every stored pointer is added to this.
		/// </summary>
		public int mStartOfVarData;

		public int mNumOfHeaderItems;
		public int mNumOfDataItems;

		//--------------------------
		public BinTableHeader()
		{
		}
		//--------------------------
		public string GetColumnName(int inColumnIndex)
		{
			// These getters throw IndexOutOfRangeException for an index outside mColumns.
			return mColumns[inColumnIndex].mColumnName;
		}

		public int GetColumnDataItemSize(int inColumnIndex)
		{
			return mColumns[inColumnIndex].mDataItemSize;
		}

		public int GetColumnFlags(int inColumnIndex)
		{
			return mColumns[inColumnIndex].mFlags;
		}

		public eHeaderItemFieldType GetColumnType(int inColumnIndex)
		{
			return mColumns[inColumnIndex].mType;
		}
	};
	#endregion
	#region BinTableHeaderItem
	/// <summary>
	/// One decoded column record; on the write side the flags are always 0 and the size is always
	/// -1.
	/// </summary>
	class BinTableHeaderItem
	{
		public string mColumnName;
		public int mFlags;
		public int mDataItemSize;
		public eHeaderItemFieldType mType;
		//---------------------------
		public BinTableHeaderItem()
		{
		}
	};
	#endregion

	//---------------------------------------------------
	public class BinTable
	{
		//-------
		public const int kStructVersion = 1;

		/// <summary>
		/// Set only by FillBinTable, so their being null marks a table built by Load, which GetData
		/// relies on.
		/// </summary>
		private MemoryStream mHeaderStream;
		private MemoryStream mVarDataStream;
		private System.IO.BinaryWriter mBinaryHeaderWriter;
		private System.IO.BinaryWriter mBinaryVarDataWriter;

		/// <summary>
		/// The whole serialized table: Load stores the caller's array itself, and Create stores the
		/// joined streams, so GetDataReader works on either.
		/// </summary>
		private byte[] mData;
		//-------
		public static BinTable Create(System.Data.IDataReader inReader, string inTableName)
		{
			BinTable binTable = new BinTable();

			binTable.FillBinTable(inReader, inTableName);

			return binTable;
		}

		/// <summary>
		/// The array isn't checked here; a bad layout only shows up when GetDataReader decodes the
		/// header.
		/// </summary>
		public static BinTable Load(byte[] inData)
		{
			BinTable binTable = new BinTable();

			binTable.LoadFromData(inData);

			return binTable;
		}
		//---------------------------
		private BinTable()
		{
		}
		//---------------------------
		public BinTableDataReader GetDataReader()
		{
			// The header is decoded again on every call, so each reader gets its own
			// BinTableHeader.
			BinTableHeader binTableHeader = GetBinTableHeader();
			BinTableDataReader reader = new BinTableDataReader(mData, binTableHeader);

			return reader;
		}
		//--------------------------
		private BinTableHeader GetBinTableHeader()
		{
			BinTableHeader binTableHeader = new BinTableHeader();

			try
			{
				//get header struct version
				binTableHeader.mStructVersion = BitConverter.ToInt32(mData, 0);
				// The six int32 fields sit at fixed offsets 0 to 20, and the table-name pointer
				// follows at 24.
				binTableHeader.mStartOfData = BitConverter.ToInt32(mData, 4);
				binTableHeader.mStartOfVarData = BitConverter.ToInt32(mData, 8);
				binTableHeader.mNumOfHeaderItems = BitConverter.ToInt32(mData, 12);
				binTableHeader.mNumOfDataItems = BitConverter.ToInt32(mData, 16);
				binTableHeader.mLengthOfData = BitConverter.ToInt32(mData, 20);

				// The name pointer is relative to the variable data, so GetName is given
				// mStartOfVarData to make it absolute.
				binTableHeader.mTableName = this.GetName(24, binTableHeader.mStartOfVarData);

				binTableHeader.mColumns = GetHeaderItems(binTableHeader.mNumOfHeaderItems, binTableHeader.mStartOfVarData);

            }
			catch (Exception e)
			{
				// Failures such as a too-short array come from BitConverter and are rethrown
				// unchanged.
				e.ToString();
				throw;
			}

			return binTableHeader;
		}
		//---------------------------
		private string GetName(int inPosition, int inStartOfVarData)
		{
			string text = string.Empty;
			try
			{
				// Follows a relative pointer, then reads the int32 byte length that WriteVarData
				// put before the UTF-16 text; for example, pointer 0 with variable data at 84
				// reads the length at 84 and the text from 88.
				int txtOffset = BitConverter.ToInt32(mData, inPosition);
				txtOffset += inStartOfVarData;
				int length = BitConverter.ToInt32(mData, txtOffset);
				txtOffset += 4;
				if (txtOffset != -1 && txtOffset < mData.Length)
				{
					// The length counts bytes, not characters, so "Ab" is stored with length 4.
					text = System.Text.Encoding.Unicode.GetString(mData, txtOffset, length);
				}
			}
			catch (Exception e)
			{
				// Any decoding error is swallowed, and the name comes back empty.
				e.ToString();
			}
			return text;
		}
		//---------------------------
		private BinTableHeaderItem[] GetHeaderItems(int inNumberOfHeaderItems, int inStartOfVarData)
		{
			BinTableHeaderItem[] binTableHeaderItems = new BinTableHeaderItem[inNumberOfHeaderItems];

			try
			{
				// Column records start after the 28-byte fixed part and take 16 bytes each, so the
				// record of column index 1 starts at 44.
				int position = 28; //position to the start of the data

				for (int i = 0; i < inNumberOfHeaderItems; i++)
				{
					BinTableHeaderItem binTableHeaderItem = new BinTableHeaderItem();

					binTableHeaderItem.mType = (eHeaderItemFieldType)BitConverter.ToInt32(mData, position);
					position += 4;
					// The name field holds a pointer, so GetName follows it while position only
					// skips its 4 bytes.
					binTableHeaderItem.mColumnName = GetName(position, inStartOfVarData);
					position += 4;
					binTableHeaderItem.mFlags = BitConverter.ToInt32(mData, position);
					position += 4;
					binTableHeaderItem.mDataItemSize = BitConverter.ToInt32(mData, position);
					position += 4;

					binTableHeaderItems[i] = binTableHeaderItem;

				}
			}
			catch (Exception e)
			{
				// A failure ends the loop and leaves the remaining entries null instead of
				// throwing.
				e.ToString();
			}

			return binTableHeaderItems;
		}
		//---------------------------
		public byte[] GetData()
		{
			// A loaded table has no streams, so its original array is returned as is.
			if (mHeaderStream == null)
			{
				return mData;
			}
			MemoryStream memoryStream = new MemoryStream();

			// The header part goes first and the variable data second, because the stored pointers
			// are made absolute by adding the header length.
			mHeaderStream.WriteTo(memoryStream);
			mVarDataStream.WriteTo(memoryStream);
			memoryStream.Flush();

			// Each call builds a new array from the streams.
			return memoryStream.ToArray();
		}
		//---------------------------
		private void LoadFromData(byte[] inData)
		{
			mData = inData;
		}

		//---------------------------
		private void FillBinTable(System.Data.IDataReader inReader, string inTableName)
		{
			// Fixed-size records and cell pointers go to the header stream, while strings and
			// values go to the variable-data stream, whose positions become the stored pointers.
			mHeaderStream = new MemoryStream();
			mVarDataStream = new MemoryStream();

			mBinaryHeaderWriter = new System.IO.BinaryWriter(mHeaderStream);
			mBinaryVarDataWriter = new System.IO.BinaryWriter(mVarDataStream);

			try
			{
				//start data
				object rowItem = null;
				int startPositionOfRow = 0;
				bool firstTime = true;

				int numberOfColumns = inReader.FieldCount;
				// The fixed part plus one record per column; the cell pointers start here.
				int totalNumberOfHeader = numberOfColumns * (int)eHeaderItemSectionAddress.Length + (int)eHeaderSectionAddress.StartOfHeaderItems;
				int numOfData = 0;
				int rowSize = 0;
				int startPositionOfVarData = 0;


				//Head
				WriteHeaderValues(eHeaderSectionAddress.StructVersion, BinTable.kStructVersion);
				// The table name is the first thing written to the variable data, so its pointer
				// is 0.
				WriteHeaderValues(eHeaderSectionAddress.PtrToTableName, WriteVarData(inTableName));
				WriteHeaderValues(eHeaderSectionAddress.NumOfHeaderItems, inReader.FieldCount);
				WriteHeaderValues(eHeaderSectionAddress.OffsetStartData, totalNumberOfHeader);

				// From here, cell pointers are appended row after row, with columns in order and 4
				// bytes each.
				mHeaderStream.Position = totalNumberOfHeader;

				while (inReader.Read())
				{
					for (int i = 0; i < numberOfColumns; i++)
					{
						// Column records are written during the first row only. The stream
						// position is saved and restored so that the cell offsets still follow on.
						// An empty result writes them after the loop.
						if (firstTime)
						{
							startPositionOfRow = (int)mHeaderStream.Position;
							SetHeaderItemData(inReader, i);
							mHeaderStream.Position = startPositionOfRow;
						}

						rowItem = inReader.GetValue(i);

						SetDataItem(inReader, i, rowItem);
					}

					firstTime = false;
					++numOfData;

				}

				// With no rows the first-row branch never ran, so column records and names are
				// written here, and the variable data then holds only names.
				if (firstTime)
				{
					for (int i = 0; i < numberOfColumns; i++)
					{
						SetHeaderItemData(inReader, i);
					}
				}


				// Each cell adds exactly one int32 pointer, so 3 rows of 2 columns give 3 * 4 * 2
				// = 24 bytes.
				rowSize = numOfData * sizeof(Int32) /*size of the int offset to the start of data used by ptr*/ * numberOfColumns;
				// This equals the final length of the header stream, which is where the variable
				// data begins once GetData appends it.
				startPositionOfVarData = totalNumberOfHeader + rowSize;

				//data size
				WriteHeaderValues(eHeaderSectionAddress.NumOfDataItems, numOfData);
				WriteHeaderValues(eHeaderSectionAddress.DataItemSize, rowSize);
				WriteHeaderValues(eHeaderSectionAddress.OffsetStartVarData, startPositionOfVarData);
				mHeaderStream.Flush();
				mVarDataStream.Flush();
				// mData receives the joined bytes so that GetDataReader can decode a table that
				// was just built.
				mData = GetData();
			}
			catch (Exception e)
			{
				// Errors, including a column type name that no eHeaderItemFieldType member
				// matches, are rethrown to Create's caller.
				e.ToString();
				throw;
			}

		}
		//---------------------------
		private void WriteHeaderValues(eHeaderSectionAddress inHeaderSectionAddress, int inValue)
		{
			// Seeks to the field's fixed offset, so header fields can be written in any order; the
			// stream is left just after the value.
			mHeaderStream.Position = (int)inHeaderSectionAddress;
			mBinaryHeaderWriter.Write(inValue);
		}
		//---------------------------
		private int WriteVarData(string inVarData)
		{
			int startVarData = -1;

			try
			{
				// The returned pointer is the position before writing, relative to the start of
				// the variable data.
				startVarData = (int)mVarDataStream.Position;

				byte[] textData = System.Text.Encoding.Unicode.GetBytes(inVarData);
				// The prefix is the UTF-16 byte count, so a 3-character name writes 4 + 6 bytes.
				byte[] lengthData = BitConverter.GetBytes(textData.Length);

				mVarDataStream.Write(lengthData, 0, lengthData.Length);
				mVarDataStream.Write(textData, 0, textData.Length);
			}
			catch (Exception e)
			{
				// Errors are swallowed, and the position from before the write is still returned.
				e.ToString();
			}


			return startVarData;
		}
		//---------------------------
		private void SetHeaderItemData(System.Data.IDataReader inDataReader, int inColumnIndex)
		{
			string fieldType = string.Empty;
			int hiType = -1; //look at B_Header_Item_Field_Type
			string hiColumnName = string.Empty;
			int hiPointerToName = -1;
			int hiFlags = -1;
			int hiDataItemSize = -1;
			int headerItemPosition = -1;

			try
			{

				// A column's record address is the fixed part plus the column index × the record
				// length.
				headerItemPosition = (inColumnIndex * (int)eHeaderItemSectionAddress.Length + (int)eHeaderSectionAddress.StartOfHeaderItems);

				fieldType = inDataReader.GetDataTypeName(inColumnIndex);
				// The provider's type name must match an eHeaderItemFieldType member, ignoring
				// case, so "nvarchar" matches Nvarchar; any other name makes Enum.Parse throw.
				hiType = (int)Enum.Parse(typeof(eHeaderItemFieldType), fieldType, true);
				hiColumnName = inDataReader.GetName(inColumnIndex);
				// Writing the name moves the variable-data stream, which is why names and
				// first-row values end up interleaved there.
				hiPointerToName = WriteVarData(hiColumnName);
				hiFlags = 0;

				WriteHeaderItemData(headerItemPosition, eHeaderItemSectionAddress.Type, hiType);
				WriteHeaderItemData(headerItemPosition, eHeaderItemSectionAddress.PtrToName, hiPointerToName);
				WriteHeaderItemData(headerItemPosition, eHeaderItemSectionAddress.Flags, hiFlags);
				// The size field is stored as -1 because hiDataItemSize is never assigned.
				WriteHeaderItemData(headerItemPosition, eHeaderItemSectionAddress.DataItemSize, hiDataItemSize);


			}
			catch (Exception e)
			{
				e.ToString();
				throw;
			}

		}
		//---------------------------
		private void WriteHeaderItemData(int inStartingPosition, eHeaderItemSectionAddress inHeaderItemSectionAddress, int inValue)
		{
			// Leaves the header stream just after this field, which FillBinTable undoes by
			// restoring the row position.
			mHeaderStream.Position = inStartingPosition + (int)inHeaderItemSectionAddress;
			mBinaryHeaderWriter.Write(inValue);
		}

		//--------------------------
		private void SetDataItem(System.Data.IDataReader inDataReader, int inColumnIndex, object inValue)
		{
			try
			{
				string fieldType = inDataReader.GetDataTypeName(inColumnIndex);
				// Parsed again for every cell, and it fails the same way as in SetHeaderItemData
				// for a name with no match.
				int fieldTypeFlag = (int)Enum.Parse(typeof(eHeaderItemFieldType), fieldType, true);
				int offset = 0;

				if (inValue != System.DBNull.Value)
				{
					//var data start position
					offset = (int)mVarDataStream.Position;
					//write var data positon
					mBinaryHeaderWriter.Write(offset);

					switch ((eHeaderItemFieldType)fieldTypeFlag)
					{
						case eHeaderItemFieldType.Bit:
						// The value is unboxed to the exact CLR type, so the column's runtime type
						// must match its declared type name, or the cast throws and the build fails.
						case eHeaderItemFieldType.Boolean: mBinaryVarDataWriter.Write((Boolean)inValue);	break;
						case eHeaderItemFieldType.Real: mBinaryVarDataWriter.Write((float)inValue); break;
						case eHeaderItemFieldType.Tinyint: mBinaryVarDataWriter.Write((byte)inValue); break;
						case eHeaderItemFieldType.Smallint: mBinaryVarDataWriter.Write((Int16)inValue); break;
						case eHeaderItemFieldType.Int: mBinaryVarDataWriter.Write((Int32)inValue); break;
						case eHeaderItemFieldType.Int32: mBinaryVarDataWriter.Write((Int32)inValue); break;
						case eHeaderItemFieldType.UInt32: mBinaryVarDataWriter.Write((UInt32)inValue); break;
						case eHeaderItemFieldType.Bigint: mBinaryVarDataWriter.Write((long)inValue); break;
						case eHeaderItemFieldType.Float: mBinaryVarDataWriter.Write((Double)inValue); break;
						case eHeaderItemFieldType.Datetime:
						// Dates are stored as their Ticks in 8 bytes, and DateTime.Kind is not
						// kept.
						case eHeaderItemFieldType.Smalldatetime: DateTime dateTime = (DateTime)inValue;	mBinaryVarDataWriter.Write(dateTime.Ticks);	break;
						case eHeaderItemFieldType.Decimal:
						case eHeaderItemFieldType.Money:
						case eHeaderItemFieldType.Numeric:
						// BinaryWriter writes a decimal as 16 bytes.
						case eHeaderItemFieldType.Smallmoney: decimal decimalValue = (decimal)inValue; mBinaryVarDataWriter.Write(decimalValue); break;
						// Timestamp and GUID bytes get no length prefix, so their size has to come
						// from the type; a GUID is always 16 bytes.
						case eHeaderItemFieldType.Timestamp: byte[] timestamp = (byte[])inValue; mBinaryVarDataWriter.Write(timestamp); break;
						case eHeaderItemFieldType.Uniqueidentifier: byte[] guid = ((Guid)inValue).ToByteArray(); mBinaryVarDataWriter.Write(guid); break;
						case eHeaderItemFieldType.Binary:
						case eHeaderItemFieldType.Image:
						// Binary values are prefixed with their int32 length, so a 5-byte blob
						// takes 4 + 5 bytes.
						case eHeaderItemFieldType.Varbinary: byte[] image = (byte[])inValue; mBinaryVarDataWriter.Write(image.Length); mBinaryVarDataWriter.Write(image); break;
						case eHeaderItemFieldType.Char:
						case eHeaderItemFieldType.Nchar:
						case eHeaderItemFieldType.Ntext:
						case eHeaderItemFieldType.Nvarchar:
						case eHeaderItemFieldType.Text:
						case eHeaderItemFieldType.Varchar:
						case eHeaderItemFieldType.String:
																			// Text uses the same length-prefixed UTF-16 layout
																			// as names, so the decoding in GetName applies to
																			// it.
																			string text = (string)inValue;
																			this.WriteVarData(text);

																			break;
					}
				}
				else
				{
					// A DBNull cell writes pointer -1 and nothing into the variable data.
					offset = -1;
					mBinaryHeaderWriter.Write(offset);
				}
			}
			catch (Exception e)
			{
				e.ToString();
				throw;
			}
		}
		//---------------------------
		private int GetFieldTypeSize(int inHeaderItemFieldType)
		{
			int size = -1;

			try
			{

				switch ((eHeaderItemFieldType)inHeaderItemFieldType)
				{
					case eHeaderItemFieldType.Bit:
					case eHeaderItemFieldType.Tinyint:
					case eHeaderItemFieldType.Boolean: size = sizeof(byte); break;
					case eHeaderItemFieldType.Smallint: size = sizeof(Int16); break;
					case eHeaderItemFieldType.Int: size = sizeof(Int32); break;
					case eHeaderItemFieldType.Real: size = sizeof(float); break;
					case eHeaderItemFieldType.Int32: size = sizeof(Int32); break;
					case eHeaderItemFieldType.UInt32: size = sizeof(UInt32); break;
					case eHeaderItemFieldType.Bigint: size = sizeof(long); break;
					case eHeaderItemFieldType.Float: size = sizeof(Double); break;
					case eHeaderItemFieldType.Datetime:
					case eHeaderItemFieldType.Smalldatetime: size = sizeof(Int64); break;
					case eHeaderItemFieldType.Decimal:
					case eHeaderItemFieldType.Money:
					case eHeaderItemFieldType.Numeric:
					case eHeaderItemFieldType.Smallmoney: size = sizeof(int) * 4; break;
					case eHeaderItemFieldType.Timestamp: size = sizeof(Int64); break;
					case eHeaderItemFieldType.Uniqueidentifier: size = Guid.Empty.ToByteArray().Length; break;
					case eHeaderItemFieldType.Binary:
					case eHeaderItemFieldType.Image:
					case eHeaderItemFieldType.Varbinary:
					case eHeaderItemFieldType.Char:
					case eHeaderItemFieldType.Nchar:
					case eHeaderItemFieldType.Ntext:
					case eHeaderItemFieldType.Nvarchar:
					case eHeaderItemFieldType.Text:
					case eHeaderItemFieldType.Varchar:
					case eHeaderItemFieldType.String:
																			//pointer to the varChar
																			size = sizeof(int);
																			break;
				}
			}
			catch (Exception e)
			{
				e.ToString();
			}

			return size;
		}

	}
	//-------
}
