/*
 * Three enums describe a binary table layout: a numeric code for each column field type, and byte
 * offsets into a table header and into each header item. Offsets in both offset enums rise in
 * steps of 4, so each slot is four bytes after the last.
 */
namespace BinTable
{
	#region Public enums
	public enum eHeaderItemFieldType
	{
		Bigint = 0,
		Binary = 1,
		Bit = 2,
		Char = 3,
		Datetime = 4,
		Decimal = 5,
		Float = 6,
		Image = 7,
		Int = 8,
		Money = 9,
		Nchar = 10,
		Ntext = 11,
		Numeric = 12,
		Nvarchar = 13,
		Real = 14,
		Smalldatetime = 15,
		Smallint = 16,
		Smallmoney = 17,
		Sql_variant = 18,
		Text = 19,
		Timestamp = 20,
		Tinyint = 21,
		Uniqueidentifier = 22,
		Varbinary = 23,
		Varchar = 24,
		Int32 = 25,
		String = 26,
		UInt32 = 27,
		Boolean = 28,
	}

	public enum eHeaderItemSectionAddress
	{
		Type = 0,
		PtrToName = 4,
		Flags = 8,
		DataItemSize = 12,
		Length = 16,
	}

	public enum eHeaderSectionAddress
	{
		StructVersion = 0,
		OffsetStartData = 4,
		OffsetStartVarData = 8,
		NumOfHeaderItems = 12,
		NumOfDataItems = 16,
		DataItemSize = 20,
		PtrToTableName = 24,
		StartOfHeaderItems = 28,
	}
	#endregion
}
