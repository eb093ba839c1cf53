/*
 * A subject store whose Create override turns each column of its subject data into a
 * LocationFieldPair instead of the base field pair.
 */
using System.Data;
namespace SurveyToGo.Logic
{
    public class LocationStore:ResultsSubjStore
    {
        public LocationStore()
        {
        }

        #region ResultsSubjStore
        public override SubjStoreFieldPair Create(DataColumn inColumn)
        {
            return new LocationFieldPair(inColumn);
        }
        #endregion
    }
}
