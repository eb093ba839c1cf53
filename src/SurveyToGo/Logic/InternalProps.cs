/*
 * Two read-side contracts. IInternalPropsRO gives typed access to column values keyed by enum
 * values. Its getters come as nullable results, as overloads taking a fallback default, and as
 * non-generic forms taking System.Enum. IPropertiesRO is a name-indexed property bag with a count,
 * lookups and enumeration of string/object pairs.
 */
using System;
using System.Collections.Generic;

namespace SurveyToGo.Logic
{
    public interface IInternalPropsRO
    {
        /// <summary>
        /// Retrieves the type of a given enum value as defined in the TableDefinition
        /// </summary>
        Type GetColumnType<TEnum>( TEnum inColumnEnum ) where TEnum : struct;

        bool GetValue<TEnum>( TEnum inFieldName, out object outValue ) where TEnum : struct;

        /// <summary>
        /// The one member here that takes a value in instead of returning one.
        /// </summary>
        void SetProps( InternalPropsColumn inAdd );

        int? GetInt<TEnum>( TEnum inField ) where TEnum : struct;

        double? GetDouble<TEnum>( TEnum inField ) where TEnum : struct;

        string GetString<TEnum>( TEnum inField ) where TEnum : struct;

        bool? GetBool<TEnum>( TEnum inField ) where TEnum : struct;

        long? GetLong<TEnum>( TEnum inField ) where TEnum : struct;

        DateTime? GetDateTime<TEnum>( TEnum inField ) where TEnum : struct;

        Guid? GetGuid<TEnum>( TEnum inField ) where TEnum : struct;

        #region Non nullable
        /// <summary>
        /// These overloads return the non-nullable type and receive the value to use as a default.
        /// </summary>
        int GetInt<TEnum>( TEnum inField, int inDefaultValue ) where TEnum : struct;

        long GetLong<TEnum>( TEnum inField, long inDefaultValue ) where TEnum : struct;

        double GetDouble<TEnum>( TEnum inField, double inDefaultValue ) where TEnum : struct;

        string GetString<TEnum>( TEnum inField, string inDefaultValue ) where TEnum : struct;

        bool GetBool<TEnum>( TEnum inField, bool inDefaultValue ) where TEnum : struct;

        DateTime GetDateTime<TEnum>( TEnum inField, DateTime inDefaultValue ) where TEnum : struct;

        Guid GetGuid<TEnum>( TEnum inField, Guid inDefaultValue ) where TEnum : struct;
        #endregion

        /// <summary>
        /// Taking System.Enum lets a boxed value of any enum type be passed without a type
        /// argument.
        /// </summary>
        int? GetInt( Enum inField );

        double? GetDouble( Enum inField );

        string GetString( Enum inField );

        bool? GetBool( Enum inField );

        long? GetLong( Enum inField );

        DateTime? GetDateTime( Enum inField );

        Guid? GetGuid( Enum inField );


    }

    public interface IPropertiesRO
    {
        int Count { get; }

        object GetProperty( object inIndex );

        bool TryGetValue( object inIndex, out object outValue );

        bool Contains( string inName );

        /// <summary>
        /// Every class inherits a public ToString from object, which satisfies this member.
        /// </summary>
        string ToString();

        /// <summary>
        /// Declaring GetEnumerator lets foreach iterate an IPropertiesRO variable directly as
        /// string/object pairs.
        /// </summary>
        IEnumerator<KeyValuePair<string, object>> GetEnumerator();
    }

}
