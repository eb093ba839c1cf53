/*
 * Defines one instance of a survey, identified by a decimal ID of the same type that
 * ISurveyStore.GetSurveyByInstanceID and ISurveyStoreSurvey.GetInstanceByID take. Its content is a
 * DataSet, alongside sealing and activation switches.
 */
using System;
using System.Data;
using SurveyToGo.Logic;

namespace SurveyToGo.Storing
{
    public interface ISurveyStoreInstance
    {

        string      Name        { get; set; }
        DataSet     Data        { get; set; }
        /// <summary>
        /// inPartialUpdate defaults to false, whereas the Data setter offers no such option.
        /// </summary>
        void        SetData(DataSet inData, bool inPartialUpdate = false);
        decimal     ID          { get; }
        string      Description { get; }
        uint        Deployement { get; }

        bool        IsSealed    { get; }

        DateTime    TimeCreated { get; }

        bool        IsActive    { get; }

        void        Delete();
        /// <summary>
        /// Activation can be set for a single eClientTypes value or, through SetActive, without
        /// naming a client type.
        /// </summary>
        void        SetActiveOn(eClientTypes inClientType, bool inActive);
        void        SetActive(bool inActive);

        void        SaveToFile(string inFullPath);

        void        SetSeal(bool inSeal);
    }

}
