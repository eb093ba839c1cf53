using System;
using System.Collections.Generic;
using SurveyToGo.Json;
using System.Drawing;

namespace SurveyToGo.Logic
{
	/// <summary>
	/// Container for the positional data of the regions used in the 'Position Topics on an Image' display type
	/// </summary>
	public class PositionTopicsOnImageRegions
	{
		private List<PositionTopicsOnImageRegion> mRegions;

		/// <summary>
		/// The next region index
		/// </summary>
		public int NextRegionIndex
		{
			get;
			set;
		}

		/// <summary>
		/// Regions
		/// </summary>
		public List<PositionTopicsOnImageRegion> Regions
		{
			get { return mRegions; }
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public PositionTopicsOnImageRegions(List<PositionTopicsOnImageRegion> inRegions)
		{
			mRegions = inRegions;
		}

		/// <summary>
		/// Create an instance from a JSON string
		/// </summary>
		public static PositionTopicsOnImageRegions Parse(string inJson)
		{
			List<PositionTopicsOnImageRegion> list = new List<PositionTopicsOnImageRegion>();
			PositionTopicsOnImageRegions ret = new PositionTopicsOnImageRegions(list);

			if (!string.IsNullOrEmpty(inJson))
			{
				JsonParser parser = new JsonParser();

				JObject obj = parser.Parse(inJson);

				JArray regions = obj.GetArray("Regions");

				for (int i = 0; i < regions.Elements.Count; i++)
				{
					PositionTopicsOnImageRegion region = PositionTopicsOnImageRegion.Parse((regions.Elements[i] as JObject).ToString());
					if (region != null)
					{
						list.Add(region);
					}
				}

				// Put the list into order by index
				list.Sort((PositionTopicsOnImageRegion x, PositionTopicsOnImageRegion y) =>
				{
					return x.Index.CompareTo(y.Index);
				});

				if (obj.HasPropertyValue("NextRegionIndex"))
				{
					// The stored number is cast to int, dropping any fractional part.
					ret.NextRegionIndex = (int)obj.GetNumber("NextRegionIndex");
				}
				else
				{
					// No stored value falls back to one past the highest index after sorting, e.g. regions
					// 1,4,2 give 5. If "Regions" is empty the next index starts at 1.
					ret.NextRegionIndex = list.Count > 0 ? list[list.Count - 1].Index + 1 : 1;
				}
			}
			else
			{
				// Empty or null JSON produces an empty container whose next index starts at 1.
				ret.NextRegionIndex = 1;
			}

			return ret;
		}

		#region Point in polygon
		/// <summary>
		/// Uses the Jordan Curve Theorem aka ray-casting algorithm to determine if a given point is within a polygon.
		/// </summary>
		static private bool PointInPolygon(Point inPoint, List<Point> inPoly)
		{
			bool result = false;

			// Fewer than three vertices cannot enclose an area, so the point is treated as
			// outside.
			if (inPoly.Count < 3)
			{
				return result;
			}

			Point A, B;
			// Starting from the last vertex makes the first edge the closing edge from last back
			// to first.
			Point s = new Point(inPoly[inPoly.Count - 1].X, inPoly[inPoly.Count - 1].Y);

			for (int i = 0; i < inPoly.Count; i++)
			{
				Point t = new Point(inPoly[i].X, inPoly[i].Y);

				if (t.X > s.X)
				{
					A = s;
					B = t;
				}
				else
				{
					A = t;
					B = s;
				}

				// The first test is true only when the edge spans inPoint.X with one end
				// inclusive, so a vertex shared by two edges counts once. The long casts keep the
				// cross products from overflowing int, e.g. 50000 * 50000 exceeds int.MaxValue.
				if (t.X < inPoint.X == inPoint.X <= s.X && ((long)inPoint.Y - A.Y) * (B.X - A.X) < ((long)B.Y - A.Y) * (inPoint.X - A.X))
				{
					result = !result;
				}

				s = t;
			}

			return result;
		}

		/// <summary>
		/// Locate the region that contains the provided point, if applicable.
		/// 
		/// This method iterates each defined region and perform its respective hit test.
		/// 
		/// At present, only the Polygon hit test has been implemented.
		/// </summary>
		public bool FindRegion(Point inPoint, out PositionTopicsOnImageRegion outRegion)
		{
			bool hit = false;

			outRegion = null;

			foreach (PositionTopicsOnImageRegion region in this.Regions)
			{
				switch (region.Shape)
				{
					case PositionTopicsOnImageRegion.eShape.poly:
						{
							// Only polygons are tested; hit is not reset per region, but it is
							// false whenever a non-polygon region is reached because the loop
							// stops at the first hit.
							hit = PointInPolygon(inPoint, region.Points);
						}
						break;

					default:
						break;
				}

				// The first matching region in list order wins when regions overlap.
				if (hit)
				{
					outRegion = region;
					break;
				}
			}

			return hit;
		}
		#endregion

		/// <summary>
		/// ToJson
		/// </summary>
		public string ToJson()
		{
			string ret = string.Empty;

			// With no regions the result is an empty string, which Parse reads back as an empty
			// set with next index 1.
			if (mRegions.Count > 0)
			{
				JObject obj = new JObject();

				JArray regions = new JArray();

				foreach (PositionTopicsOnImageRegion region in mRegions)
				{
					JObject rObj = new JObject();
					rObj = region.ToJson();
					regions.Elements.Add(rObj);
				}

				obj.Set("Regions", regions);
				obj.Set("NextRegionIndex", NextRegionIndex);

				ret = obj.ToString();
			}

			return ret;
		}
	}
}
