/*
 * Holds a subject data set, reads single values from it and describes its columns as field pairs.
 * GetValue reads the table named StoreID_SubStoreID and finds the row by its primary key.
 * FieldPairs is built once from the columns of the data set's first table through the virtual
 * Create, so subclasses pick the pair type. That first table need not be the one GetValue reads.
 */
using System.Collections;
using System.Data;

namespace SurveyToGo.Logic
{
    public class ResultsSubjStore
    {
        /// <summary>
        /// Must be set before GetValue is called, because GetValue dereferences it without a check.
        /// </summary>
        public DataSet SubjectsDS;
        public string Name = string.Empty;
        public string SubStoreID = string.Empty;
        public string StoreID = string.Empty;

        public string TagColName = string.Empty;
        public string EmailColName = string.Empty;
        protected ArrayList mFieldPairs;

        public ResultsSubjStore()
        {
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// With StoreID "S" and SubStoreID "2" it reads table "S_2", fixing its locale first, and
        /// returns null when the table, column or row is missing. Rows.Find needs a primary key on
        /// that table, otherwise the DataTable throws.
        /// </summary>
        public object GetValue(string inUserUnique, string inFieldName)
        {
            object tempValue = null;
            {
                DataTable userData = null;
                string tableName = string.Format("{0}_{1}", StoreID, SubStoreID);

                if (SubjectsDS.Tables.Contains(tableName))
                {
                    userData = SubjectsDS.Tables[tableName];
                    Utils.FixDataTableTurkishLocal(userData);

                    if (userData.Columns.Contains(inFieldName))
                    {
                        DataRow row = userData.Rows.Find(inUserUnique);
                        if (row != null)
                        {
                            tempValue = row[inFieldName];
                        }
                    }
                }
            }
            return tempValue;
        }

        /// <summary>
        /// The cached list is built on first access and a new array is returned on each call.
        /// Without a data set or tables it returns an empty array and tries to generate again on
        /// the next call.
        /// </summary>
        public SubjStoreFieldPair[] FieldPairs
        {
            get
            {
                SubjStoreFieldPair[] colHeaders = new SubjStoreFieldPair[0];

                if (mFieldPairs == null)
                {
                    GenerateFieldPairs();
                }

                if (mFieldPairs != null && mFieldPairs.Count > 0)
                {
                    colHeaders = (SubjStoreFieldPair[]) mFieldPairs.ToArray
                                                            (typeof (SubjStoreFieldPair));
                }

                return colHeaders;
            }
        }

        /// <summary>
        /// Hook that subclasses override to choose the field-pair type made for each column.
        /// </summary>
        public virtual SubjStoreFieldPair Create(DataColumn inColumn)
        {
            return new SubjStoreFieldPair(inColumn);
        }

        protected void GenerateFieldPairs()
        {
            if (SubjectsDS != null && SubjectsDS.Tables.Count > 0)
            {
                mFieldPairs = new System.Collections.ArrayList(SubjectsDS.Tables[0].Columns.Count);

                foreach (DataColumn dc in SubjectsDS.Tables[0].Columns)
                {
                    mFieldPairs.Add(Create(dc));
                }
            }
        }
    }
}
