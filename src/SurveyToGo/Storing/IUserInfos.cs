/*
 * Defines a read-only user record and a lookup over a set of such records by ID or by name, with
 * Try-style accessors and a full listing. ISurveyStoreSurvey.GetUserIDToInfo hands out an
 * IUserInfos.
 */
using System;
using System.Collections.Generic;

namespace SurveyToGo.Storing
{
    public interface IUserBasic
    {
        string UserID { get; }
        string Name { get; }
        string ExtUserID { get; }
        int    UserType { get; }
        int    Flags { get; }

        bool IsPasscodeUser { get; }
    }

    public interface IUserInfos
    {
        bool ContainsID(string inUserID);
        bool ContainsName(string inUserName);

        string GetUserName(string inUserID);

        bool TryGetValueByID(string inUserID, out IUserBasic outInfo);
        bool TryGetValueByName(string inUserName, out IUserBasic outInfo);

        List<IUserBasic> AllUsers();
    }
}
