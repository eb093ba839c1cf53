/*
 * Stores translated text items and the per-survey collection that finds them. Each SurveyText is
 * identified by language, item ID, parent item ID, item type and subtype, and reads and writes
 * nine persisted fields through indexed column accessors. SurveyTexts keeps a list of texts plus a
 * cache that maps each language ID to a dictionary keyed by a string built from those five values,
 * which GetText reads. Add, AddNew, AddNewClone and the remove methods update list and cache
 * together, while AfterLoad and UpdateIDs rebuild the cache from the list after loading and after
 * IDs change.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace SurveyToGo.Logic {
	/// <summary>
	/// 
	/// </summary>
	public class SurveyText : SurveyObject, ISurveyTextRO
	{
		#region Members

		private Guid mSurveyID = Guid.Empty;
		/// <summary>
		/// Set only by the constructor; the SurveyID setter does not touch it.
		/// </summary>
		protected Survey mSurvey = null;
		/// <summary>
		/// -1 until set; SurveyTexts.IsTextStored treats language -1 apart from all other
		/// languages.
		/// </summary>
		private int mLangID = -1;
		private int mItemID = -1;
		private int mParentItemID = -1;
		private string mText = String.Empty;
		private bool mIsActive = true;
		private int mFlags = 0;
		private int mSubType = 0;
		private eSurveyTextItemType mItemType;

		#endregion Members

		#region Properties 

		/// <summary>
		/// 
		/// </summary>
		[CodeGenSurveyID]
		public Guid SurveyID
		{
			get { return mSurveyID; }
			set { mSurveyID = value; }
		}

		/// <summary>
		/// 
		/// </summary>
		public int LangID
		{
			get { return mLangID; }
			set { mLangID = value; }
		}

		/// <summary>
		/// 
		/// </summary>
		public int ItemID
		{
			get { return mItemID; }
			set { mItemID = value; }
		}

		/// <summary>
		/// 
		/// </summary>
		public int ParentItemID
		{
			get { return mParentItemID; }
			set { mParentItemID = value; }
		}

		/// <summary>
		/// 
		/// </summary>
		public eSurveyTextItemType ItemType
		{
			get { return mItemType; }
			set { mItemType = value; }
		}

		/// <summary>
		/// 
		/// </summary>
		public int SubType
		{
			get { return mSubType; }
			set { mSubType = value; }
		}

		/// <summary>
		/// 
		/// </summary>
		public string Text
		{
			get { return mText; }
			set { mText = value; }
		}

		/// <summary>
		/// 
		/// </summary>
		[CodeGen]
		public eSurveyTextFlags Flags
		{
			// Raw int kept for column 7, exposed as eSurveyTextFlags.
			get { return (eSurveyTextFlags)mFlags; }
			set { mFlags = (int)value; }
		}

		/// <summary>
		/// 
		/// </summary>
		[CodeGenDefaultValue(true)]
		public bool IsActive
		{
			get { return mIsActive; }
			set { mIsActive = value; }
		}
		#endregion Properties

		#region Constructors

		/// <summary>
		/// 
		/// </summary>
		public SurveyText() : this((Survey)null)
		{
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="inSurvey"></param>
		public SurveyText(Survey inSurvey)
		{
			// A null survey leaves SurveyID empty until it is set.
			if(inSurvey != null)
			{
				mSurvey = inSurvey;
				mSurveyID = inSurvey.ID;
			}
		}

		#endregion Constructors

		#region Methods

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public SurveyText Clone()
		{
			return Clone(null, true);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="myCopy"></param>
		/// <returns></returns>
		public SurveyText Clone(SurveyText myCopy)
		{
			return Clone(myCopy, true);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="myCopy"></param>
		/// <param name="inWithNested"></param>
		/// <returns></returns>
		public SurveyText Clone(SurveyText myCopy, bool inWithNested)
		{
			if(myCopy == null)
				myCopy = new SurveyText();

			// save values
			int iLangID = myCopy.LangID;
			Guid iSurveyID = myCopy.SurveyID;

			// The destination's LangID and SurveyID were read first and are restored after
			// CopyFields, so a copy keeps its own language and survey.
			CopyFields(myCopy);

			// reset identity values
			myCopy.SurveyID = iSurveyID;
			myCopy.LangID = iLangID;

			return myCopy;
		}

		#endregion Methods

		#region Override

		internal override object GetColumnData(int inIdx)
		{
			object rcData = null;

			// Indexes follow sNames and sTypes; ItemType is returned as an int to match its column
			// type, and an unknown index yields null.
			switch(inIdx)
			{
				case 0:
					rcData = mSurveyID;
					break;
				case 1:
					rcData = mLangID;
					break;
				case 2:
					rcData = mItemID;
					break;
				case 3:
					rcData = mParentItemID;
					break;
				case 4:
					rcData = (int)mItemType;
					break;
				case 5:
					rcData = mSubType;
					break;
				case 6:
					rcData = mText;
					break;
				case 7:
					rcData = mFlags;
					break;
				case 8:
					rcData = mIsActive;
					break;
			}

			return rcData;
		}

		internal override bool SetColumnData(int inIdx, object inData)
		{
			bool bRC = true;

			// Values of the wrong type are ignored but still return true; only an index outside 0
			// to 8 returns false.
			switch(inIdx)
			{
				case 0:
					if(inData is Guid)
						mSurveyID = (Guid)inData;
					break;
				case 1:
					if(inData is int)
						mLangID = (int)inData;
					break;
				case 2:
					if(inData is int)
						mItemID = (int)inData;
					break;
				case 3:
					if(inData is int)
						mParentItemID = (int)inData;
					break;
				case 4:
					if(inData is int)
						mItemType = (eSurveyTextItemType)inData;
					break;
				case 5:
					if(inData is int)
						mSubType = (int)inData;
					break;
				case 6:
					if(inData is string)
						mText = (string)inData;
					break;
				case 7:
					if(inData is int)
						mFlags = (int)inData;
					break;
				case 8:
					if(inData is bool)
						mIsActive = (bool)inData;
					break;
				default:
					bRC = false;
					break;
			}

			return bRC;
		}

		internal override int GetNumOfCols()
		{
			return sTypes.Length;
		}
		internal override string GetColumnName(int inIdx)
		{
			return sNames[inIdx];
		}
		internal override Type GetColumnType(int inIdx)
		{
			return sTypes[inIdx];
		}

		/// <summary>
		/// Must stay in step with sNames and the switch cases; its length is the column count.
		/// </summary>
		private static Type[] sTypes = new Type[]{
												  typeof(Guid),
												  typeof(int),
												  typeof(int),
												  typeof(int),
												  typeof(int),
												  typeof(int),
												  typeof(string),
												  typeof(int),
												  typeof(bool)
												  };
		private static string[] sNames = new string[]{
														 "SurveyID",
														 "LangID",
														 "ItemID",
														 "ParentItemID",
														 "ItemType",
														 "SubType",
														 "Text",
														 "Flags",
														 "IsActive"
													 };

		#endregion Override

	}

	/// <summary>
	/// Summary description for Texts.
	/// </summary>
	public class SurveyTexts : SurveyObjectCollection, ISurveyTextsRO
	{
		#region consts

		public static string sTableName = "SurveyTexts";

		#endregion consts

		#region Members

		private Survey mSurvey = null;

		#endregion Members

		/// <summary>
		/// Maps one old question or scale ID to its replacement: NewID, plus old-to-new answer and
		/// topic IDs under it, as read by UpdateIDs.
		/// </summary>
		public class ReplaceIDsHolder
		{
			public int NewID;
			public Dictionary<int, int> AnswerIDs;
			public Dictionary<int, int> TopicIDs;

			public ReplaceIDsHolder(int inNewID)
			{
				NewID = inNewID;
				AnswerIDs = new Dictionary<int, int>();
				TopicIDs = new Dictionary<int, int>();
			}
		}
		/// <summary>
		/// Any language other than -1, and Survey or BucketMessage texts, are stored. For language
		/// -1, Question texts are stored only with subtype PlainText, HTML or Rtf, Chapter texts
		/// only with PlainText, and every other type is not; language -1 with type Answers returns
		/// false.
		/// </summary>
		public static bool IsTextStored(int inCurrLangID, eSurveyTextItemType inType, int inItemSubType)
		{
			if(inCurrLangID != -1 || inType == eSurveyTextItemType.Survey || inType == eSurveyTextItemType.BucketMessage)
				return true;

			if(inType == eSurveyTextItemType.Question)
			{
				eSurveyTextSubType TYPE = (eSurveyTextSubType)inItemSubType;
				switch(TYPE)
				{
					case eSurveyTextSubType.PlainText:
					case eSurveyTextSubType.HTML:
					case eSurveyTextSubType.Rtf:
						return true;
				}
			}
			else if(inType == eSurveyTextItemType.Chapter)
			{
				if(inItemSubType == (int)eSurveyTextSubType.PlainText)
					return true;
			}

			return false;
		}

		/// <summary>
		/// Cache of key to text by lang id.
		/// </summary>
		private Dictionary<int, Dictionary<string, SurveyText>> mTextsCache = new Dictionary<int, Dictionary<string,SurveyText>>();

		/// <summary>
		/// The survey must not be null, since Add and GetSelectStatment read its ID.
		/// </summary>
		public SurveyTexts(Survey inSurvey)
		{
			mSurvey = inSurvey;
		}

		/// <summary>
		/// 
		/// </summary>
		protected override void AfterLoad()
		{
			base.AfterLoad();
			// The cache is rebuilt from the list once the base load has finished, so GetText sees
			// the loaded texts.
			GenerateLangCache();
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="inText"></param>
		public void Add(SurveyText inText)
		{
			this.List.Add(inText);
			// The survey's ID is set on the text after it is added, and the text is cached under
			// its key; a text whose key matches a cached one replaces it in the cache while both
			// stay in the list.
			inText.SurveyID = mSurvey.ID;
			AddItemToCache(inText);
		}

		internal SurveyText AddNew(int CurrentLanguageID, int inItemID, int inItemParentID, eSurveyTextItemType inItemType, int inItemSubType, string inTranslatedText)
		{
			SurveyText text = new SurveyText(mSurvey);
			text.LangID			= CurrentLanguageID;
			text.ItemID = inItemID;
			text.ParentItemID	= inItemParentID;
			text.ItemType		= inItemType;
			text.SubType		= inItemSubType;
			// When this option is on, equal strings are shared: through the survey's pool if that
			// mode is on and a pool exists, otherwise through String.Intern.
			if(SurveyObject.OptimizeDesrializedStrings && inTranslatedText != null)
			{
				if(SurveyObject.SurveyStoredDesrializedStrings && mSurvey.mStringPool != null)
					inTranslatedText = mSurvey.mStringPool.GetOrAdd(inTranslatedText);
				else
					inTranslatedText = String.Intern(inTranslatedText);
			}
			text.Text = inTranslatedText;
			this.List.Add(text);

			AddItemToCache(text);

			return text;
		}
		internal SurveyText AddNewClone(SurveyText inOther, int inNewItemID, int inNewItemParentID, eSurveyTextItemType inNewItemType, int inLangID)
		{
			SurveyText text = new SurveyText(mSurvey);

			// Clone keeps the new text's survey ID and language; item ID, parent, type and
			// language are then set to the new values before the text is cached under its new key.
			inOther.Clone(text);
			text.LangID			= inLangID;
			text.ItemID = inNewItemID;
			text.ParentItemID	= inNewItemParentID;
			text.ItemType		= inNewItemType;
			this.List.Add(text);

			AddItemToCache(text);

			return text;
		}

		public void Remove(SurveyText inItem)
		{
			Dictionary<string, SurveyText> langTexts;
			// Nothing is removed, not even from the list, when the text's language has no cache
			// entry.
			if(mTextsCache.TryGetValue(inItem.LangID, out langTexts))
			{
				langTexts.Remove(GetItemKey(inItem));
				List.Remove(inItem);
			}
		}
		public void RemoveByLangID(int inLangID)
		{
			Dictionary<string, SurveyText> langTexts;
			if(mTextsCache.TryGetValue(inLangID, out langTexts))
			{
				// Removes every cached text of the language from the list, then drops that
				// language's dictionary.
				foreach(SurveyText item in langTexts.Values)
				{
					List.Remove(item);
				}
				mTextsCache.Remove(inLangID);
			}
		}

		public void RemoveByTypeParentID(eSurveyTextItemType inType, int inParentID, int inItemID)
		{
			// Matches are collected first so the list is not changed while it is being enumerated.
			ArrayList toRemoveList = new ArrayList();
			foreach(SurveyText text in List)
			{
				if(text.ItemType == inType && text.ParentItemID == inParentID && text.ItemID == inItemID)
				{
					toRemoveList.Add(text);
				}
			}
			foreach(SurveyText textToRemove in toRemoveList)
			{
				List.Remove(textToRemove);
				// Indexing the cache assumes the text's language is cached; a missing language
				// throws KeyNotFoundException.
				mTextsCache[textToRemove.LangID].Remove(GetItemKey(textToRemove));
			}
		}

		/// <summary>
		/// Same removal as RemoveByTypeParentID, with the subtype also required to match.
		/// </summary>
		public void RemoveByTypeParentIDAndSubType(eSurveyTextItemType inType, eSurveyTextSubType inSubType, int inParentID, int inItemID)
		{
			ArrayList toRemoveList = new ArrayList();
			foreach(SurveyText text in List)
			{
				if(text.ItemType == inType && text.ParentItemID == inParentID && text.ItemID == inItemID && text.SubType == (int)inSubType)
				{
					toRemoveList.Add(text);
				}
			}
			foreach(SurveyText textToRemove in toRemoveList)
			{
				List.Remove(textToRemove);
				mTextsCache[textToRemove.LangID].Remove(GetItemKey(textToRemove));
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		protected override string GetTableName()
		{
			return sTableName;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		protected override SurveyObject CreateNewObject()
		{
			return new SurveyText(mSurvey);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		protected override string GetSelectStatment()
		{
			return String.Format("SurveyID = '{0}'", mSurvey.ID);
		}

		/// <summary>
		/// 
		/// </summary>
		public SurveyText this[int index]
		{
			get
			{
				return (SurveyText)this.List[index];
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public SurveyText GetText(
			int inLangID,
			int inItemID,
			int inItemParentID,
			eSurveyTextItemType inItemType,
			int inItemSubType 
			)
		{
			SurveyText text = null;
			Dictionary<string, SurveyText> langTexts;
			// Looks only in the cache and returns null when the language or key is missing, so a
			// text in the list but not cached is not found.
			if(mTextsCache.TryGetValue(inLangID, out langTexts))
			{
				string key = GetItemKey(inLangID, inItemID,inItemParentID,inItemType,inItemSubType);
				langTexts.TryGetValue(key, out text);
			}
			return text;
		}

		private string GetItemKey(SurveyText inItem)
		{
			return GetItemKey(inItem.LangID, inItem.ItemID, inItem.ParentItemID, inItem.ItemType, inItem.SubType);
		}

		private string GetItemKey(int inLangID, int inItemID, int inItemParentID, eSurveyTextItemType inItemType, int inItemSubType)
		{
			// Language 2, item 15, parent 3, an item type of numeric value 1 and subtype 0 give
			// "2_15_3_1_0"; the underscores keep adjacent numbers apart.
			return string.Format("{0}_{1}_{2}_{3}_{4}", inLangID, inItemID, inItemParentID, (int)inItemType, inItemSubType);
		}

		private void GenerateLangCache()
		{
			// Rebuilt from scratch; where texts share a key, the one later in the list wins.
			mTextsCache.Clear();
			foreach(SurveyText item in List)
			{
				AddItemToCache(item);
			}
		}

		/// <summary>
		/// Make sure you call AfterLoad after load is done. mTextsCache won't have valid data for GetText till you do it.
		/// </summary>
		/// <param name="inItem"></param>
		private void AddItemToCache(SurveyText inItem)
		{
			Dictionary<string, SurveyText> langTexts;
			if(!mTextsCache.TryGetValue(inItem.LangID, out langTexts))
			{
				langTexts = new Dictionary<string,SurveyText>();
				mTextsCache[inItem.LangID] = langTexts;
			}
			// An existing entry with the same key is replaced.
			langTexts[GetItemKey(inItem)] = inItem;
		}
		internal SurveyText[] GetAllTexts(
			int inItemID,
			int inItemParentID,
			eSurveyTextItemType inItemType
			)
		{
			// Scans the whole list across all languages rather than the cache; returns an empty
			// array when nothing matches.
			ArrayList textList = new ArrayList();

			foreach(SurveyText text in List)
			{
				if	(
					text.ItemID				== inItemID &&
					text.ParentItemID		== inItemParentID &&
					text.ItemType			== inItemType
					)
				{
					textList.Add(text);
				}
			}

			return (SurveyText[])textList.ToArray(typeof(SurveyText));
		}

		internal SurveyText[] GetAllTexts(
			int inItemParentID,
			eSurveyTextItemType inItemType
			)
		{
			// Like the overload above, but matches any item ID under the given parent and type.
			ArrayList textList = new ArrayList();

			foreach(SurveyText text in List)
			{
				if	(
					text.ParentItemID		== inItemParentID &&
					text.ItemType			== inItemType
					) 
				{
					textList.Add(text);
				}
			}

			return (SurveyText[])textList.ToArray(typeof(SurveyText));
		}

		public void UpdateIDs(Dictionary<int,ReplaceIDsHolder> inQuestionReplace, Dictionary<int,ReplaceIDsHolder> inScaleReplace)
		{
			foreach(SurveyText item in List)
			{
				// Question texts are mapped by their own ItemID; their ParentItemID is left as is.
				if(item.ItemType == eSurveyTextItemType.Question)
				{
					ReplaceIDsHolder holder;
					if(inQuestionReplace.TryGetValue(item.ItemID, out holder))
					{
						item.ItemID = holder.NewID;
					}
				}
				else if(item.ItemType == eSurveyTextItemType.Answers)
				{
					ReplaceIDsHolder holder;
					// Answer texts are found by their parent question: the parent takes NewID, and
					// the item takes the new answer ID when one is mapped. With question 10 mapped
					// to 25 and answer 3 to 7, a text with parent 10 and item 3 becomes parent 25
					// and item 7.
					if(inQuestionReplace.TryGetValue(item.ParentItemID, out holder))
					{
						item.ParentItemID = holder.NewID;
						if(holder.AnswerIDs.ContainsKey(item.ItemID))
						{
							item.ItemID = holder.AnswerIDs[item.ItemID];
						}
					}
				}
				else if(item.ItemType == eSurveyTextItemType.Topic)
				{
					ReplaceIDsHolder holder;
					// Topic texts follow the same rule using TopicIDs.
					if(inQuestionReplace.TryGetValue(item.ParentItemID, out holder))
					{
						item.ParentItemID = holder.NewID;
						if(holder.TopicIDs.ContainsKey(item.ItemID))
						{
							item.ItemID = holder.TopicIDs[item.ItemID];
						}
					}
				}
				else if(item.ItemType == eSurveyTextItemType.Scale)
				{
					ReplaceIDsHolder holder;
					// Scale texts use the scale map with its AnswerIDs; every other item type is
					// left unchanged.
					if(inScaleReplace.TryGetValue(item.ParentItemID, out holder))
					{
						item.ParentItemID = holder.NewID;
						if(holder.AnswerIDs.ContainsKey(item.ItemID))
						{
							item.ItemID = holder.AnswerIDs[item.ItemID];
						}
					}
				}
			}
			// Cache keys contain the IDs just changed, so the cache is rebuilt.
			GenerateLangCache();
		}

		public ISurveyTextRO GetSurveyText(int index)
		{
			return this[index];
		}

		#region ISurveyTextsRO

		public ISurveyTextRO GetTextOR(int inLangID, int inItemID, int inItemParentID, eSurveyTextItemType inItemType, int inItemSubType)
		{
			// Read-only wrapper over GetText.
			return GetText(inLangID,inItemID,inItemParentID,inItemType,inItemSubType);
		}

		#endregion

	}
}
