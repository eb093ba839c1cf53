/*
 * Maps a location field to a store subject field, passing every constructor straight to
 * SubjStoreFieldPair and adding only its own table name.
 */
using System.Data;

namespace SurveyToGo.Logic
{
    /// <summary>
    /// Create a mapping between two fields, a location field and a store's
    /// subject field.
    /// </summary>
    public class LocationFieldPair : SubjStoreFieldPair
    {
        #region Member Variables
        public const string kTableName = "LocationFieldPairs";
        #endregion

        #region Constructors
        /// <summary>
        /// The column name becomes the store field name and its caption the display name.
        /// </summary>
        public LocationFieldPair(DataColumn inCol)
            : base(inCol.ColumnName, inCol.Caption)
        {
        }

        public LocationFieldPair(string inStoreFieldName, string inDisplayColumnName)
            : base(inStoreFieldName, inDisplayColumnName)
        {
        }

        public LocationFieldPair(DataRow inDataRow)
            : base(inDataRow)
        {
        }
        #endregion

        #region Methods
        public static DataTable CreateTable()
        {
            // Delegates to the inherited overload, giving it kTableName as the table name.
            return CreateTable(kTableName);
        }
        #endregion
    }
}
