/*
 * Holds the settings of a question that places topics on an image, copies them to and from a
 * Question, and turns an HTML-style image map into regions. LoadFromQuestion and SaveToQuestion
 * map the settings field for field. Image sizes of zero or less are read as null and null is
 * written back as 0, so a round trip keeps them unset. ParseMap reads the map XML, builds a
 * PositionTopicsOnImageRegion for each child node that has coordinates, and returns the regions
 * serialized by ToJson.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace SurveyToGo.Logic
{
	public class PositionTopicsOnImageConfig
	{
		System.Guid mTargetImageID;
		System.Guid mPinImageID;
		bool mIgnoreTransparentRegions;
		bool mPresentTopicsHorizontally;
		bool mUnorderedMode;
		int? mNormalizedWidth;
		int? mNormalizedHeight;
		eImageOrigin mTargetImageOrigin;
		string mHTMLMap;
		bool mShowRegionsBorder;
		public int? RegionFillColor
		{
			get;
			set;
		}

		//--------------------------------------------
		public string HtmlMap
		{
			get { return mHTMLMap; }
			set { mHTMLMap = value; }
		}
		//--------------------------------------------
		public System.Guid TargetImageID
		{
			get { return mTargetImageID; }
			set { mTargetImageID = value; }
		}
		//--------------------------------------------
		public Guid PinImageID
		{
			get { return mPinImageID; }
			set { mPinImageID = value; }
		}
		//--------------------------------------------
		public bool IgnoreTransparentRegions
		{
			get { return mIgnoreTransparentRegions; }
			set { mIgnoreTransparentRegions = value; }
		}
		//--------------------------------------------
		public bool PresentTopicsHorizontally
		{
			get { return mPresentTopicsHorizontally; }
			set { mPresentTopicsHorizontally = value; }
		}
		//--------------------------------------------
		public bool ShowRegionsBorder
		{
			get { return mShowRegionsBorder; }
			set { mShowRegionsBorder = value; }
		}
		//--------------------------------------------
		public bool UnorderedMode
		{
			get { return mUnorderedMode; }
			set { mUnorderedMode = value; }
		}
		//--------------------------------------------
		public int? NormalizedWidth
		{
			get { return mNormalizedWidth; }
			set { mNormalizedWidth = value; }
		}
		//--------------------------------------------
		public int? NormalizedHeight
		{
			get { return mNormalizedHeight; }
			set { mNormalizedHeight = value; }
		}
		//--------------------------------------------
		public eImageOrigin TargetImageOrigin
		{
			get{ return mTargetImageOrigin; }
			set { mTargetImageOrigin = value; }
		}
		//--------------------------------------------
		static public PositionTopicsOnImageConfig LoadFromQuestion(Question inQuestion)
		{
			PositionTopicsOnImageConfig config = new PositionTopicsOnImageConfig
			{
				TargetImageID = inQuestion.GetAttachmentID(eQuestionCustomImages.dblTopicsOnImage_Target),
				PinImageID = inQuestion.GetAttachmentID(eQuestionCustomImages.dblTopicsOnImage_Pin),
				IgnoreTransparentRegions = inQuestion.IgnoreTransparentRegions,
				PresentTopicsHorizontally = inQuestion.PresentTopicsHorizontally,
				ShowRegionsBorder = inQuestion.ShowRegionsBorder,
				NormalizedWidth = (inQuestion.NormalizedImageWidth <= 0) ? (int?)null : inQuestion.NormalizedImageWidth,
				NormalizedHeight = (inQuestion.NormalizedImageHeight <= 0) ? (int?)null : inQuestion.NormalizedImageHeight,
				TargetImageOrigin = (eImageOrigin)inQuestion.TargetImageOrigin,
				HtmlMap = inQuestion.PositionTopicsOnImageAreas,
				UnorderedMode = inQuestion.PositionTopicsOnImageUnorderedMode,
				RegionFillColor = inQuestion.PositionTopicsOnImageRegionFillColor
			};
			return config;
		}
		//--------------------------------------------
		public void SaveToQuestion(Question inQuestion)
		{
			inQuestion.SetAttachmentID(eQuestionCustomImages.dblTopicsOnImage_Target, this.TargetImageID);
			inQuestion.SetAttachmentID(eQuestionCustomImages.dblTopicsOnImage_Pin, this.PinImageID);
			inQuestion.PresentTopicsHorizontally = this.PresentTopicsHorizontally;
			inQuestion.ShowRegionsBorder = this.ShowRegionsBorder;
			inQuestion.IgnoreTransparentRegions = this.IgnoreTransparentRegions;
			// A null size is stored as 0, which LoadFromQuestion reads back as null.
			inQuestion.NormalizedImageWidth = this.NormalizedWidth.GetValueOrDefault();
			inQuestion.NormalizedImageHeight = this.NormalizedHeight.GetValueOrDefault();
			inQuestion.TargetImageOrigin = (int)this.TargetImageOrigin;
			inQuestion.PositionTopicsOnImageAreas = this.HtmlMap;
			inQuestion.PositionTopicsOnImageUnorderedMode = this.UnorderedMode;
			inQuestion.PositionTopicsOnImageRegionFillColor = this.RegionFillColor;
		}
		//--------------------------------------------
		public static bool ParseMap(System.Xml.XmlDocument map, out string outMap)
		{
			PositionTopicsOnImageRegions outRegions;
			// This overload discards the parsed regions and keeps only the JSON.
			return ParseMap(map, out outMap, out outRegions);
		}
		//--------------------------------------------
		public static bool ParseMap(System.Xml.XmlDocument map, out string outMap, out PositionTopicsOnImageRegions outRegions)
		{
			bool foundMap = false;
			outMap = string.Empty;
			outRegions = new PositionTopicsOnImageRegions(new List<PositionTopicsOnImageRegion>());

			string coords = string.Empty;
			// IDs start at 1 and keep counting across every map element, not per map.
			int regionID = 1;
			string topicTitle = "";
			bool regionAdded = false;
			string regionDescription = "";
			string shape = "";
			// Holds the text of the latest comment node, used as the title of the next region that
			// has none.
			string lastComment = "";
			// Not reset per node, so a region without a color attribute takes the last color seen
			// before it, or 0.
			int color = 0;
			string code = "";

			try
			{
				// Every map element in the document is read, and all of their regions go into one
				// list.
				foreach (System.Xml.XmlElement element in map.GetElementsByTagName("map"))
				{
					foreach (System.Xml.XmlNode node in element.ChildNodes)
					{
						// Comment nodes carry no attributes, so they only set lastComment and
						// never form a region.
						if (node.NodeType == System.Xml.XmlNodeType.Comment)
						{
							lastComment = node.Value;
						}

						topicTitle = string.Empty;
						coords = string.Empty;
						regionDescription = string.Empty;
						shape = string.Empty;
						// The code defaults to the region's ID as text unless a code attribute
						// overrides it.
						code = regionID.ToString();

						if (node.Attributes != null)
						{
							if (node.Attributes["coords"] != null)
							{
								coords = node.Attributes["coords"].Value;
							}
							if (node.Attributes["title"] != null)
							{
								topicTitle = node.Attributes["title"].Value;
							}
							if (node.Attributes["shape"] != null)
							{
								shape = node.Attributes["shape"].Value;
							}

							if (node.Attributes["color"] != null)
							{
								// int.Parse throws on a color that isn't an integer, which ends
								// the whole parse through the rethrow below.
								color = int.Parse(node.Attributes["color"].Value);
							}

							if(node.Attributes["code"] != null)
							{
								code = node.Attributes["code"].Value;
							}


						}

						// Only nodes with a non-empty coords attribute become regions, and the
						// others use up no ID; for <map><!--Kitchen--><area
						// coords="0,0,9,9"/><area coords="10,0,19,9" title="Hall" code="H"/></map>
						// this gives region 1 titled Kitchen with code "1" and region 2 titled
						// Hall with code "H".
						if (!string.IsNullOrEmpty(coords))
						{

							PositionTopicsOnImageRegion region = new PositionTopicsOnImageRegion(coords, regionID, string.IsNullOrEmpty(topicTitle) ? lastComment : topicTitle, shape, color, code);
							outRegions.Regions.Add(region);
							regionAdded = true;
							// Each comment titles at most one region.
							lastComment = string.Empty;
							regionID++;
						}


					}

					// outMap is the JSON of all regions collected so far, rewritten after each
					// map; regionAdded is never reset, so later maps rewrite it even when they add
					// nothing.
					if (regionAdded == true)
					{
						outMap = outRegions.ToJson();
						foundMap = true;
					}
				}
			}
			catch (Exception)
			{
				// On failure the out values keep whatever was built before the exception.
				foundMap = false;
				throw;
			}

			return foundMap;
		}
	}
}
