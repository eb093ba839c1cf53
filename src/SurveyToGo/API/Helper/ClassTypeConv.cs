/*
 * Lets a value of any type be shown as text and expanded into its own properties, as a property
 * grid does. The displayed text is the value's ToString, or "(None)" for null. GetProperties and
 * GetPropertiesSupported together make the value expandable. Every other member passes straight to
 * the base TypeConverter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace SurveyToGo.API.Helper
{
    public class ClassTypeConv : TypeConverter
    {
        /// <summary>
        /// The destinationType and culture are not consulted, so the result is a string whatever
        /// type was asked for.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (value == null)
            {
                return "(None)"; 
            }
            else
            {
                return value.ToString();
            }
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {            
            return base.ConvertFrom(context, culture, value);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return base.CanConvertTo(context, destinationType);
        }

        public override bool IsValid(ITypeDescriptorContext context, object value)
        {
            return base.IsValid(context, value);;
        }

        public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
        {
            return base.CreateInstance(context, propertyValues);
        }

        /// <summary>
        /// Properties come from the runtime type of value, not the declared type, filtered by the
        /// given attributes; a null value yields an empty collection, leaving nothing to expand.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            if (value == null)
            {
                return PropertyDescriptorCollection.Empty;
            }
            return TypeDescriptor.GetProperties(value.GetType(), attributes);
        }

        /// <summary>
        /// Returning true tells callers that GetProperties may be used for this value.
        /// </summary>
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
    }
}
