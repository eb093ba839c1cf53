/*
 * Attribute holding one description string, given at construction and changeable later through the
 * property.
 */
using System;

namespace System
{
    public class NullValueDescriptionAttribute : Attribute
    {
        /// <summary>
        /// Public backing field, so callers can also change it directly.
        /// </summary>
        public string mDescription;

        public string Description
        {
            get { return mDescription; }
            set { mDescription = value; }
        }

        public NullValueDescriptionAttribute(string inDescription)
        {
            Description = inDescription;
        }
    }
}
