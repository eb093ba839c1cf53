/*
 * Keeps a list of SurveyObject items and moves it to and from DataSet tables and XML. A prototype
 * item, made lazily by the subclass's CreateNewObject, supplies the column count, names and types
 * used to build the table. Each table row is one item's GetColumnData values. Loading fills items
 * through SetColumnData, between their BeforeDeSerialize and AfterDeSerialize hooks. Subclasses
 * supply the table name and the item factory, and can override the select, sort, comparer and
 * name-mapping hooks. Every load runs BeforeLoad and AfterLoad around its work, and each item
 * saves or loads its own nested collections.
 */
using System;
using System.IO;
using System.Data;
using System.Xml;
using System.Collections;
using System.Collections.Generic.Net20;

namespace SurveyToGo.Logic
{
	/// <summary>
	/// Summary description for SurveyObjectCollection.
	/// </summary>
	public abstract class SurveyObjectCollection: CollectionBase
	{
		/// <summary>
		/// Prototype item, read only for schema information (column count, names and types); it is
		/// never added to the list.
		/// </summary>
		private SurveyObject mSurveyObject;
		protected abstract string GetTableName();
		protected abstract SurveyObject CreateNewObject();
		/// <summary>
		/// The three select overloads each forward to the one with fewer arguments by default, so a
		/// subclass may override whichever level it needs; a null result makes LoadFromDataSet take
		/// every row, and the sort string is used only when a select string is present.
		/// </summary>
		protected virtual string GetSelectStatment() { return null;}
		protected virtual string GetSelectStatment(DataTable inTable) { return GetSelectStatment(); }
		protected virtual string GetSelectStatment(DataTable inTable, bool inIgnoreInactives) { return GetSelectStatment(inTable); }
		protected virtual string GetSortStatement(DataTable inTable) { return null; }
		protected virtual void BeforeLoad() {}
		protected virtual void AfterLoad() {}
		
		private SurveyObject SurveyObject
		{
			get
			{
				if (mSurveyObject == null) { mSurveyObject = CreateNewObject(); }
				return mSurveyObject;
			}
		}

		/// <summary>
		/// CollectionBase has no sort of its own, so the items are sorted in place through an
		/// ArrayList wrapper around List.
		/// </summary>
		public void Sort(IComparer inComparer)
		{
			ArrayList.Adapter(List).Sort(inComparer);
		}

		/// <summary>
		/// Contains, Remove and IndexOf work on InnerList directly, so CollectionBase's On*
		/// notification hooks are not raised for them.
		/// </summary>
		public bool Contains(object inItem)
		{
			return InnerList.Contains(inItem);
		}

		public void Remove(object inItem)
		{
			InnerList.Remove(inItem);
		}

		public int IndexOf(object inItem)
		{
			return InnerList.IndexOf(inItem);
		}

		public int Count
		{
			get { return InnerList.Count; }
		}
		
		public SurveyObject this[int inIndex]
		{
			get
			{
				return (SurveyObject)InnerList[inIndex];
			}
		}
		
		/// <summary>
		/// Columns are added in index order, so a row's item array lines up with GetColumnData and
		/// SetColumnData indexes.
		/// </summary>
		protected virtual DataTable CreateTable()
		{
			DataTable newTable = new DataTable();
			DataColumn newColumn;
			int numOfCols = this.SurveyObject.GetNumOfCols();

			newTable.TableName = GetTableName();
			for (int i = 0; i < numOfCols; i++)
			{
				newColumn = new DataColumn(SurveyObject.GetColumnName(i), GetColumnType(i));
				newTable.Columns.Add(newColumn);
			}
			return newTable;
		}

		/// <summary>
		/// DataColumn cannot hold a Nullable&lt;T&gt;, so the inner type is used; enums map to
		/// their underlying integral type.
		/// </summary>
		private Type GetColumnType(int inColumnIndex)
		{
			Type retVal = SurveyObject.GetColumnType(inColumnIndex);

			// For example, int? becomes int, and a nullable enum is unwrapped first and then
			// mapped, so an enum with an int underlying type ends up as an int column.
			if(retVal.IsGenericType 
					&& retVal.GetGenericTypeDefinition() == typeof(Nullable<>))
			{
				retVal = retVal.GetGenericArguments()[0];
			}
			if(retVal.IsEnum)
			{
				retVal = Enum.GetUnderlyingType(retVal);
			}

			return retVal;
		}

		public void SaveToXmlWriter(XmlWriter inWriter, string inElemName)
		{
			SaveToXmlWriter(inWriter, inElemName, null);
		}

		public void SaveToXmlWriter(XmlWriter inWriter, string inElemName, string inPrefix)
		{
			SaveToXmlWriter(inWriter, inElemName, inPrefix, null, false);
		}

		public void SaveToXmlWriter
			(XmlWriter inWriter,
			string inElemName,
			string inPrefix,
			HashSet20<string> inExcludedElements,
			bool inSanitizeStrings = false)
		{
			this.SaveToXmlWriterInner(inWriter, inElemName, inPrefix, inExcludedElements, false, inSanitizeStrings);
		}

		public void SaveToXmlWriterWithNestedCollections
			(XmlWriter inWriter,
			string inElemName,
			string inPrefix,
			HashSet20<string> inExcludedElements)
		{
			this.SaveToXmlWriterInner(inWriter, inElemName, inPrefix, inExcludedElements, true);
		}

		/// <summary>
		/// Writes one wrapper element holding one child element per item, in list order, and writes
		/// nested collections only when asked.
		/// </summary>
		private void SaveToXmlWriterInner
			(XmlWriter inWriter,
			string inElemName,
			string inPrefix,
			HashSet20<string> inExcludedElements,
			bool inWithNestedCollections,
			bool inSanitizeStrings = false)
		{
			// The wrapper name is the item name plus "s", so "Surveyor" gives "Surveyors".
			inWriter.WriteStartElement(inElemName + "s");

			foreach (SurveyObject surveyObject in this.InnerList)
			{
				inWriter.WriteStartElement(inElemName);
				surveyObject.SaveToXmlWriter(inWriter, inPrefix, inExcludedElements, inSantizeStrings: inSanitizeStrings);

				if (inWithNestedCollections)
				{
					surveyObject.SaveNestedCollectionsToXml(inWriter);
				}

				inWriter.WriteEndElement();
			}

			inWriter.WriteEndElement();
		}

		/// <summary>
		/// These overloads do not reassign the DataSet; they only choose the row state given to the
		/// rows they add.
		/// </summary>
		public bool SaveToDataSet(ref DataSet ioDataSet)
		{
			return SaveToDataSet(ioDataSet, DataRowState.Added);
		}
		public bool SaveToDataSetModified(ref DataSet ioDataSet)
		{
			return SaveToDataSet(ioDataSet, DataRowState.Modified);
		}
		public bool SaveToDataSetUnchanged(ref DataSet ioDataSet)
		{
			return SaveToDataSet(ioDataSet, DataRowState.Unchanged);
		}
		public bool SaveToDataSetDeleted(ref DataSet ioDataSet)
		{
			return SaveToDataSet(ioDataSet, DataRowState.Deleted);
		}

		protected virtual bool VerifyNames { get { return false; } }
		protected virtual string[] GetObjectColumnNames() { return null; }
		
		/// <summary>
		/// Appends one row per item to the table named by GetTableName, creating the table when the
		/// DataSet lacks it, and marks the new rows with the requested state. The nested
		/// collections are saved into the same DataSet after each item's row. The result is always
		/// true.
		/// </summary>
		public bool SaveToDataSet(DataSet ioDataSet, DataRowState inState)
		{
			DataTable table = null;
			bool retVal = true;
			bool isModified = inState == DataRowState.Modified;
			bool isUnchanged = inState == DataRowState.Unchanged;
			bool isDeleted = inState == DataRowState.Deleted;
            
			// An existing table is reused as it is, so rows are appended after any rows already in
			// it.
			if (ioDataSet.Tables.Contains(GetTableName()))
			{
				table = ioDataSet.Tables[GetTableName()];
			}
			else
			{
				table = CreateTable();
				ioDataSet.Tables.Add(table);
			}

			if (table != null)
			{
				int numOfObjects = this.Count;
				int numOfCols = this.SurveyObject.GetNumOfCols();
				object[] rowData = new Object[numOfCols];

				for (int i = 0; i < numOfObjects; i++)
				{
					// The buffer is reused for every item and cleared first, so no value from the
					// previous item can remain in a column.
					System.Array.Clear(rowData, 0, rowData.Length);
					SurveyObject obj = (SurveyObject)this.InnerList[i];
                    // BeforeSerialize and AfterSerialize bracket the reading of the column values.
                    obj.BeforeSerialize();
                    for (int j = 0; j < numOfCols; j++)
                    {
                        rowData[j] = obj.GetColumnData(j);
                    }
                    obj.AfterSerialize();

					DataRow row = table.Rows.Add(rowData);
					// A newly added row is in the Added state. For Modified, AcceptChanges first
					// makes the row Unchanged, and setting its values again then marks it
					// Modified. For Deleted, the commit comes first because calling Delete on an
					// Added row removes it from the table instead of marking it Deleted.
					if (isModified)
					{
						row.AcceptChanges();
						row.ItemArray = rowData;
					}
					else if (isDeleted)
					{
						row.AcceptChanges();
						row.Delete();
					}
					obj.SaveNestedCollections(ref ioDataSet);
				}
				// This commits every row in the table, including rows added by earlier calls.
				if (isUnchanged)
				{
					table.AcceptChanges();
				}
			}
			return retVal;
		}

		public bool LoadFromDataSet(DataSet inDataSet)
		{
			return LoadFromDataSet(inDataSet, false);
		}

		public bool LoadFromDataSet(DataSet inDataSet, bool inFullLoad) 
		{ 
			return LoadFromDataSet(inDataSet, inFullLoad, false);
		}

		/// <summary>
		/// If the table is missing, the result is true and the list is left untouched. Otherwise
		/// the list is cleared and refilled from the selected rows, and inFullLoad and
		/// inIgnoreInactives are passed on to each item's nested load.
		/// </summary>
		public virtual bool LoadFromDataSet(DataSet inDataSet, bool inFullLoad, bool inIgnoreInactives)
		{
			this.BeforeLoad();
			
			SurveyObject surveyObject;
			bool isOk = false;

			if (inDataSet.Tables.Contains(GetTableName()))
			{
                string[] columnNames = null;
                // When VerifyNames is true, table columns are matched to item columns by name;
                // otherwise they are matched by position.
                if(VerifyNames)
                {
                    columnNames = GetObjectColumnNames();
                }

				DataTable table = inDataSet.Tables[GetTableName()];

				Utils.FixDataTableTurkishLocal(table);

				isOk = true;
				InnerList.Clear();

				DataRow[] rows;
				string selectStatement = this.GetSelectStatment(table, inIgnoreInactives);
				string sortStatement = this.GetSortStatement(table);

				if (null != selectStatement)
				{
					if (null != sortStatement)
					{
						rows = table.Select(selectStatement, sortStatement);
					}
					else
					{
						rows = table.Select(selectStatement);
					}
				}
				else
				{
					rows = table.Select();
				}
                
				int numRows = rows.Length;
				int numTblCols = table.Columns.Count;
				int numClassCols = this.SurveyObject.GetNumOfCols();
                        
				// Positional mapping uses only the shared leading columns: a table with 6 columns
				// and an item with 4 fills columns 0 to 3.
				int numOfCols = Math.Min(numTblCols, numClassCols);

                // When SetColumnData returns false, the current item is still finished and added,
                // then no further rows are read and the method returns false.
                for (int i = 0; isOk && (i < numRows); i++)
				{
					surveyObject = CreateNewObject();
                    surveyObject.BeforeDeSerialize();

                    if (columnNames != null)
					{                        
						foreach (DataColumn col in table.Columns)
						{
							// Table columns that are not in the name list are ignored. In this
							// branch isOk holds the result of the last mapped column.
							int index = Array.IndexOf(columnNames, col.ColumnName);
							if (index != -1)
							{
								isOk = surveyObject.SetColumnData(index, rows[i][col]);
							}
						}
					}
					else
					{
						for (int j = 0; isOk && (j < numOfCols); j++)
						{                        
							isOk = surveyObject.SetColumnData(j, rows[i][j]);
						}
					}
					surveyObject.AfterDeSerialize();
					List.Add(surveyObject);
					surveyObject.LoadNestedCollections(inDataSet, inFullLoad, inIgnoreInactives);
				}
			}
			else
			{ 
				isOk = true;
			}

			this.AfterLoad();
			
			return isOk;
		}

		#region ObjectReady

		/// <summary>
		/// A handler returning false stops LoadFromNestedXmlReader and makes it return false.
		/// </summary>
		public delegate bool ObjectReady(SurveyObject inObject);

		#endregion
        
        /// <summary>
        /// Null keeps items in document order; a comparer makes the XML loaders collect all the
        /// items first and add them in sorted order.
        /// </summary>
        protected internal virtual IComparer GetComparer()
        {
            return null;
        }

        /// <summary>
        /// Expected that the reader will be pointing to the current node.
        /// </summary>
        /// <param name="inReader">The reader to use.</param>
        /// <param name="inAddToList">Whether to add to the list in this collection or not.</param>
        /// <param name="inUseNames">Whether to use names or element order.</param>
        public virtual bool LoadFromNestedXmlReader
            (XmlReader inReader,
             bool inAddToList = true,
             bool inUseNames = false,
             ObjectReady inHandler = null)
		{
			// The result is false when the collection element is not found or a handler rejects an
			// item. Existing list items are kept.
			bool isOk = false;
			this.BeforeLoad();
			SurveyObject surveyObject = this.CreateNewObject();
			ArrayList toSort = new ArrayList();
            IComparer comparer = GetComparer();

            string objElemName = surveyObject.GetXMLObjectName();
			string objElemNames = surveyObject.GetXMLObjectCollectionName();

			string[] nestedElemNames = surveyObject.GetNestedElements();
            
            if (inReader.Name == objElemNames || inReader.ReadToFollowing(objElemNames))
			{
				isOk = true;
				// The subtree reader limits the item search to this collection element.
				XmlReader objsReader = inReader.ReadSubtree();
                bool hasReadOne = false;
				while (objsReader.ReadToFollowing(objElemName))
				{
					hasReadOne = true;
                    if (inAddToList)
					{
						surveyObject = this.CreateNewObject();
					}
                    else
                    {
                        // When items are not added to the list, one object is cleared and reused
                        // for each element, so the handler is the only place where each loaded
                        // item can be seen.
                        surveyObject.ClearObject();
                    }
                    XmlReader objReader = objsReader.ReadSubtree();
                    // The first Read moves the subtree reader onto the item's own start element
                    // before the item parses it.
                    objReader.Read();
					surveyObject.LoadFromNestedXmlReader(objReader, nestedElemNames, inUseNames);
                    
                    if (inHandler != null && inHandler(surveyObject) == false)
                    {
                        isOk = false;
                        break;
                    }

                    if (inAddToList)
					{
                        if (comparer == null)
                        {
                            List.Add(surveyObject);
                        }
                        else
                        {
                            toSort.Add(surveyObject);
                        }
					}
				}

                if (!hasReadOne)
                {
                    inReader.Read();
                }

                if (comparer != null & inAddToList)
                {
                    toSort.Sort(comparer);

                    foreach (SurveyObject obj in toSort)
                    {
                        List.Add(obj);
                    }
                }
			}
            
			this.AfterLoad();

			return isOk;
		}

		/// <summary>
		/// Parses a string by element names and appends the items to the list. With the resolver
		/// set to null, no external DTDs or entities are fetched.
		/// </summary>
		public void LoadFromXML(string inXML)
		{
			using (StringReader stringReader = new StringReader(inXML))
			{
				using (XmlTextReader reader = new XmlTextReader(stringReader))
				{
					reader.XmlResolver = null;
					this.LoadFromNestedXmlReader(reader, true, true);
				}
			}
		}

		/// <summary>
		/// Scans forward for every element with the given name and appends one item per match. Each
		/// item parses only its own subtree, which is disposed afterwards, and existing items are
		/// kept.
		/// </summary>
		public void LoadFromXmlReader(System.Xml.XmlReader inReader, string elemNames, bool inUseNames)
		{
			this.BeforeLoad();

			SurveyObject surveyObject;
			ArrayList toSort = new ArrayList();
            IComparer comparer = GetComparer();

			while (inReader.ReadToFollowing(elemNames))
			{
				surveyObject = this.CreateNewObject();
				using (XmlReader objReader = inReader.ReadSubtree())
				{
					surveyObject.LoadFromXmlReader(objReader, elemNames, inUseNames);
                    
                    if (comparer == null)
                    {
                        List.Add(surveyObject);
                    }
                    else
                    {
                        toSort.Add(surveyObject);
                    }
				}
			}

            if (comparer != null)
            {
                toSort.Sort(comparer);

                foreach (SurveyObject obj in toSort)
                {
                    List.Add(obj);
                }
            }

			this.AfterLoad();
		}
		
		/// <summary>
		/// The array is made with the runtime type of a new item, so the result can be cast to the
		/// subclass's array type; every item in the list must be of that type.
		/// </summary>
		public SurveyObject[] ToArray() 
		{
			SurveyObject[] retVal = (SurveyObject[])Array.CreateInstance(this.CreateNewObject().GetType(), this.List.Count);
			this.List.CopyTo(retVal, 0);
			
			return retVal;
		}

		/// <summary>
		/// Copies items by round-tripping them through a fresh DataSet: the rows are saved as
		/// Added, then loaded fully, with nested collections, into the target. Because the table
		/// now exists, the target's list is replaced.
		/// </summary>
		public void Clone(SurveyObjectCollection ioTarget)
		{
			DataSet ds = new DataSet();
			this.SaveToDataSet(ref ds);
			ioTarget.LoadFromDataSet(ds, true);
		}
		
	} //SurveyObjectCollection
    
}
