using System;

namespace SurveyToGo.ControlLib
{
    /// <summary>
    /// Provides the structure for an AddedColumn
    /// </summary>
    public class AddedColumn
    {
        private string mColumnName;
        private string mCaption;
        private Type mColumnType;
        private object mInitValue;
        /// <summary>
        /// Name of the added column
        /// </summary>
        public string ColumnName
        {
            get { return mColumnName; }
            set { this.mColumnName = value; }
        }
        /// <summary>
        /// Caption of the added column
        /// </summary>
        public string Caption
        {
            get { return mCaption; }
            set { this.mCaption = value; }
        }
        /// <summary>
        /// DataType of the added column
        /// </summary>
        public Type ColumnType
        {
            get { return mColumnType; }
            set { this.mColumnType = value; }
        }
        /// <summary>
        /// Init Value of the added column
        /// </summary>
        public object InitValue
        {
            get { return mInitValue; }
            set { this.mInitValue = value; }
        }
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="inColumnName"></param>
        /// <param name="inColumnCaption"></param>
        /// <param name="inColumnType"></param>
        /// <param name="inInitValue"></param>
        public AddedColumn(string inColumnName, string inColumnCaption, Type inColumnType, object inInitValue)
        {
            this.mColumnName = inColumnName;
            this.mCaption = inColumnCaption;
            this.mColumnType = inColumnType;
            this.mInitValue = inInitValue;
        }
    }
}
