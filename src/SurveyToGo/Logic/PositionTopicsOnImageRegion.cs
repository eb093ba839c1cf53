/*
 * Represents one image region as a point list plus an index, title, shape, optional color and
 * code, and converts it to and from the SurveyToGo.Json object model. The public string
 * constructor reads a flat comma-separated coordinate list and a shape name. Parse reads an object
 * with a "Points" array of X/Y objects and a numeric "Shape". ToJson writes that same object form,
 * so Parse can read back what ToJson produces.
 */
using System;
using System.Collections.Generic;
using SurveyToGo.Json;
using System.Drawing;
using System.Text;

namespace SurveyToGo.Logic
{
	public class PositionTopicsOnImageRegion
	{
		/// <summary>
		/// Vertices in the order they were given; the polygon is closed implicitly from the last
		/// point back to the first.
		/// </summary>
		private List<Point> mPoints;
		private int mIdx;
		private String mTitle;
		private eShape mShape;
		private int? mColor;
		private string mCode;

		/// <summary>
		/// Constructor (From JSON -> Region)
		/// </summary>
		public PositionTopicsOnImageRegion(string inPoints, int inIndex, string inTitle, string inShape, int? inColor, string inCode)
		{
			this.mPoints = new List<Point>();

			// 100,20,111,250,131,17,196,101
			String[] pieces = inPoints.Split(new Char[] { ',' });

			// i = 0 x
			// i = 1 y
			for (int i = 0; i < pieces.Length; i += 2)
			{
				Point pt = new Point(int.Parse(pieces[i]), int.Parse(pieces[i + 1]));

				this.mPoints.Add(pt);
			}

			// An unknown or null shape name is swallowed here, leaving mShape at its default, poly
			// (0).
			try
			{
				this.mShape = (eShape)Enum.Parse(typeof(eShape), inShape);
			}
			catch { }

			this.mIdx = inIndex;
			this.mTitle = inTitle;

			mColor = inColor;
			mCode = inCode;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public PositionTopicsOnImageRegion(int inIndex, string inTitle) : this(inIndex, inTitle, eShape.poly, 0, string.Empty)
		{
			// The chained private constructor never sets mPoints, so this line gives the new
			// region an empty list.
			this.mPoints = new List<Point>();
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public PositionTopicsOnImageRegion(int inIndex, string inTitle, int? inColor, string inCode) : this(inIndex, inTitle, eShape.poly, inColor, inCode)
		{
			this.mPoints = new List<Point>();
		}

		/// <summary>
		/// Constructor
		/// </summary>
		private PositionTopicsOnImageRegion(List<Point> inPoints, int inIndex, string inTitle, eShape inShape, int? inColor, string inCode) : this(inIndex, inTitle, inShape, inColor, inCode)
		{
			// Keeps the caller's list object itself, so later changes to that list show up in
			// Points.
			this.mPoints = inPoints;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		private PositionTopicsOnImageRegion(int inIndex, string inTitle, eShape inShape, int? inColor, string inCode)
		{
			// Sets every field except mPoints; each constructor that chains here assigns the
			// points afterwards.
			this.mIdx = inIndex;
			this.mTitle = inTitle;
			this.mShape = inShape;
			this.mColor = inColor;
			this.mCode = inCode;
		}

		/// <summary>
		/// Create an instance from a JSON string
		/// </summary>
		internal static PositionTopicsOnImageRegion Parse(string inJson)
		{
			// Stays null for null or empty input and for a "Points" array with no elements, so
			// callers must check for null.
			PositionTopicsOnImageRegion ret = null;

			List<Point> points = new List<Point>();
			int index = -1;
			eShape shape;
			string title = "";
			// A missing "Color" gives 0 rather than null.
			int? color = 0;
			string code = "";

			if (inJson != null && inJson.Length > 0)
			{
				JsonParser parser = new JsonParser();

				JObject obj = parser.Parse(inJson);

				JArray arr = obj.GetArray("Points");

				for (int i = 0; i < arr.Elements.Count; i++)
				{
					JObject pt = arr.Elements[i] as JObject;

					points.Add(new Point((int)pt.GetNumber("X"), (int)pt.GetNumber("Y")));
				}

				index = (int)obj.GetNumber("Index");
				title = obj.GetString("Title");
				// Shape is stored as the enum's integer value, matching ToJson, not the name the
				// string constructor expects.
				shape = (eShape)((int)obj.GetNumber("Shape"));
				if (obj.HasPropertyValue("Color")) color = (int)obj.GetNumber("Color");
				if (obj.HasPropertyValue("Code")) code = obj.GetString("Code");

				if (points.Count > 0)
				{
					ret = new PositionTopicsOnImageRegion(points, index, title, shape, color, code);
				}
			}

			return ret;
		}

		/// <summary>
		/// Forms the shape
		/// </summary>
		public enum eShape
		{
			poly,
			rect,
			circle
		}

		public eShape Shape
		{
			get { return this.mShape; }
		}

		public List<Point> Points
		{
			get { return this.mPoints; }
		}

		public int Index
		{
			get { return this.mIdx; }
		}

		public string Title
		{
			get { return this.mTitle; }
			set { mTitle = value; }
		}

		public int? Color
		{
			get { return this.mColor; }
			set { mColor = value; }
		}

		public string Code
		{
			get { return this.mCode; }
			set { mCode = value; }
		}

		public JObject ToJson()
		{
			JObject ret = new JObject();

			JArray arr = new JArray();

			foreach (Point pt in this.mPoints)
			{
				JObject obj = new JObject();

				obj.Set("X", pt.X);
				obj.Set("Y", pt.Y);

				arr.Elements.Add(obj);
			}

			ret.Set("Points", arr);
			ret.Set("Index", this.mIdx);
			ret.Set("Title", this.mTitle);
			// Written as an integer so Parse can cast it straight back to eShape.
			ret.Set("Shape", (int)this.mShape);
			ret.Set("Color", mColor);
			ret.Set("Code", mCode);

			return ret;
		}
	}
}
