/*
 * Keeps subject action log lines as a list, lets one list take in another, and turns the whole
 * list into a JSON array text with one object per line.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Windows.Forms;
using Downloader;
using SurveyToGo.Json;

namespace SurveyToGo.Pocket
{
    public class SubjectActionLogLines : List<SubjectActionLogLine>
    {

        /// <summary>
        /// Adds each line of inLines to the end of this list in order, with no check for
        /// duplicates.
        /// </summary>
        public void Merge(SubjectActionLogLines inLines)
        {
            foreach (SubjectActionLogLine obj in inLines)
            {
                Add( obj );
            }
        }

		public string ToJson()
        {
            JArray jElements = new JArray();

            foreach ( SubjectActionLogLine obj in this )
            {
                JObject row = new JObject();

                row.Set( "Date", obj.StrDate );
                row.Set( "UserID", obj.UserID );
                row.Set( "Action", obj.Action );
                // SurveyID is written in its string form, while the other fields are passed as
                // they are.
                row.Set( "SurveyID", obj.SurveyID.ToString() );
                row.Set( "DeviceIndex", obj.DeviceIndex );
                row.Set( "Comment", obj.Comment );
                row.Set( "ID", obj.ID );

                jElements.Elements.Add( row );
            }

            return jElements.ToString();
        }


    }
}
