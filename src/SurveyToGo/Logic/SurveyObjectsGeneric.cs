using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Serialization;
using System.Drawing.Drawing2D;

namespace SurveyToGo.Logic
{
    /// <summary>
    /// Helper object to pass a facing IXDEFEN_LOCATION object to a location question object for runtime rendering.This saves a trip to the DB.
    /// </summary>
    public class IXDEFEN_LOCATION_DATA
    {
        /// <summary>location fips</summary>
        public string Fips;
        /// <summary>location province code</summary>
        public string ProvinceCode;
        /// <summary>location region code</summary>
        public string RegionCode;
        /// <summary>location PsuCode</summary>
        public string PsuCode;
        /// <summary>location street type</summary>
        public string StreetType;
        /// <summary>location street name</summary>
        public string StreetName;
        /// <summary>location city code</summary>
        public string CityCode;
        /// <summary>location description</summary>
        public string LocDesc;
        /// <summary>location comments</summary>
        public string LocCom;
        /// <summary>location ID</summary>
        public int LocId;
        /// <summary>location PsuFips</summary>
        public int PsuFips;
        /// <summary>location BC</summary>
        public int BC;
        /// <summary>location BlockFips</summary>
        public int BlockFips;
        /// <summary>session id</summary>
        public int sid;
    }

    /// <summary>
    /// Connects a map layer (scale) to a fields / styling elements
    /// </summary>
    public class MapLayerLocator
    {
        //v4.1.41 - exclusive data association with a layer - reminder for backwards comptatibility
        public Dictionary<int, DataCore.SqlRespondentAnswerValuesReader> Subject_MapFieldValues;
        public IXDEFEN_LOCATION_DATA IXDEFEN_Locations;

    }

    /// <summary>
    /// Helper class to link a movable object on map
    /// </summary>
    public class Marker
    {
        public MapMarker Inner;
        public IXDEFEN_LOCATION_DATA IXDEFEN_LocationsData;
        public Color LayerBgColor;

        public Marker()
        {
            // Both members are created here so a new Marker never holds null inner data.
            Inner = new MapMarker();
            IXDEFEN_LocationsData = new IXDEFEN_LOCATION_DATA();
        }
    }

    public class MapMarker
    {
        /// <summary> marker type (pin etc)</summary>
        public int Type;
        public PointF Location; //relative coordinates 
        public Size ShownSize; //relative coordinates
        public Size CanvasSize;
        /// <summary>
        /// -1 means no layer is assigned, so a valid layer index is zero or more.
        /// </summary>
        public int Layer = -1;
        public int ShownWidth;
        public int ShownHeight; //minus bottom line for pin
        public int ShownBottom; //bottom point of pin
        public int ShownBottomOffset;
        public RectangleF ScreenArea;
        public bool CircleRender;
        public List<SerialLink> Links;
        public Point ShownLocation;
        /// <summary>
        /// -1 means the marker is not snapped to any answer.
        /// </summary>
        public int SnappedAnswer = -1;
        public double RotationAngleRad;
        /// <summary>
        /// -1 means the marker is not part of a polygon order.
        /// </summary>
        public int PolygoneOrderIdx = -1;
        public bool IsGenericLocation = false;

        /// <summary>
        /// True when the marker's screen rectangle overlaps the target at all, including partial
        /// overlap; a touching edge alone does not count.
        /// </summary>
        public bool InRange(RectangleF target)
        {
            return ScreenArea.IntersectsWith(target);
        }

        public MapMarker()
        {
            // Links starts as an empty list so callers can add to it without a null check.
            Links = new List<SerialLink>();
        }
    }

    /// <summary>
    /// The nested enum picks whether panel components are laid out by row, by column or by
    /// alignment.
    /// </summary>
    public class QueryStringEnigmaDataStructure : EnigmaDataStructure, IDisposable
    {
        /// <summary>Defines a specific rendering behavior</summary>
        public enum ePanComponetsArranging
        {
            DefinedByRow,
            DefinedByColumns,
            DefinedByAlignment
        }

        /// <summary>
        /// The column style values are fixed constants; 0 is used for the right column, not the
        /// left.
        /// </summary>
        public const int VerticalBorderColumnCount = 1;
        public const int LeftColumnStyle = 1;
        public const int MiddleColumnStyle = 2;
        public const int RightColumnStyle = 0;
    }

    public class AnswerAltDataStructure : EnigmaDataStructure
    {
        /// <summary>
        /// Alt image type for a multi-select answer shown as a button.
        /// </summary>
        public const int ALT_IMAGE_TYPE_MULTISELECT_BUTTON = 1;
    }

    public class MapSnapShapeEconomics
    {
        public Point OriginOnMap;
        public int PolygonIdx;
        public int EdgeIndex;
        /// <summary>
        /// Stored before a drag starts, so the shape can be placed back along the original path.
        /// </summary>
        public float relPathPosition;     //saved before dragging
        public float relLineSegmentLength;
        public PointF[] OriginalPath;
    }

    /// <summary>
    /// Base of the rendering data structures (QueryStringEnigmaDataStructure,
    /// AnswerAltDataStructure). It holds no resources of its own, so Dispose frees nothing here.
    /// </summary>
    public class EnigmaDataStructure
    {
        public virtual void Dispose()
        {
        }
    }

    /// <summary>
    /// A link from a map marker to another, as listed in MapMarker.Links.
    /// </summary>
    [Serializable]
    public class SerialLink
    {
    }
}

namespace SurveyToGo.Logic.DataCore
{
    /// <summary>
    /// Reader of one subject's answer values from the results database, kept per map field in
    /// MapLayerLocator.Subject_MapFieldValues.
    /// </summary>
    public class SqlRespondentAnswerValuesReader
    {
    }
}
