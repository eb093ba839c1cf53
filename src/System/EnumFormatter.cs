/*
 * Turns enum values into display texts and back. A member's text comes from its
 * DescriptionAttribute, falling back to the member name. Each type's text for a null value comes
 * from NullValueDescriptionAttribute. LoadEnumTexts builds these texts once per enum type into
 * shared dictionaries keyed by the boxed value. Loading copies the dictionaries, fills the copies
 * under a lock and then swaps them in, so the formatting methods can read them without taking the
 * lock. GetEnumDescriptionLocalized tries a resource string first and falls back to these cached
 * texts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace System
{
    public static class EnumFormatter
    {
        /// <summary>
        /// Records which enum types have been loaded, and also serves as the lock object for
        /// loading.
        /// </summary>
        private static Collections.Generic.Net20.HashSet20<Type> sLoaded = new Collections.Generic.Net20.HashSet20<Type>();
        /// <summary>
        /// Keys are boxed enum values. Boxed enums are equal only when both type and value match,
        /// so two enum types that share a number never collide.
        /// </summary>
        private static volatile Dictionary<object, string> sTexts = new Dictionary<object, string>();
        private static volatile Dictionary<Type, string> sNullTexts = new Dictionary<Type, string>();

        public static string ToString<T>(Nullable<T> inValue) where T : struct
        {
            Type enumType = typeof(T);

            if (!enumType.IsEnum)
            {
                return inValue.ToString();
            }

            LoadEnumTexts(enumType);
            string ret = string.Empty;

            try
            {
                // A null value maps to its type's null text, which is empty when the type has no
                // NullValueDescriptionAttribute.
                if (!inValue.HasValue)
                {
                    if (sNullTexts.ContainsKey(typeof(T)))
                    {
                        ret = sNullTexts[typeof(T)];
                    }
                }
                else
                {
                    // Boxing a Nullable<T> that has a value boxes the underlying enum, so this
                    // lookup finds the key stored for that member.
                    if (sTexts.ContainsKey(inValue))
                    {
                        ret = sTexts[inValue];
                    }
                }
            }
            catch
            {
                ret = string.Empty;
            }

            return ret;
        }

        public static string ToString<T>(T inValue, bool inSort = false) where T : struct
        {
            Type enumType = typeof(T);

            if (!enumType.IsEnum)
            {
                return inValue.ToString();
            }

            LoadEnumTexts(enumType);
            string ret = inValue.ToString();

            try
            {
                // A defined member, or a combination declared as its own member, is found
                // directly.
                if (sTexts.ContainsKey(inValue))
                {
                    ret = sTexts[inValue];
                }
                else if (enumType.GetCustomAttributes(typeof(FlagsAttribute), false).Length != 0)
                {
                    List<string> parts = new List<string>();
                    // For a flags enum, each defined member that shares at least one bit with the
                    // value contributes its text; with A=1, B=2 and C=4, the value 3 gives "A, B".
                    // A zero member never matches, and a combined member that overlaps any bit is
                    // listed as well.
                    foreach (Enum value in Enum.GetValues(enumType))
                    {
                        if (((Convert.ToInt64(value)) & (Convert.ToInt64(inValue))) != 0L)
                        {
                            parts.Add(sTexts[value]);
                        }
                    }
                    if (inSort)
                    {
                        parts.Sort(StringComparer.InvariantCultureIgnoreCase);
                    }
                    ret = String.Join(", ", parts.ToArray());
                }
            }
            catch
            {
                // Any failure, such as a missing text, falls back to the plain enum name.
                ret = inValue.ToString();
            }

            return ret;
        }

        public static string GetEnumDescriptionLocalized<TEnum>(this TEnum inColumnEnum)
        {
            string ret = string.Empty;
            // For a null argument the static type is used, which is then never an enum. The
            // fallback below therefore calls ToString on null, which is caught and leaves the
            // result empty.
            Type enumType = (inColumnEnum == null) ? typeof(TEnum) : inColumnEnum.GetType();

            try
            {
                if (inColumnEnum != null)
                {
                    try
                    {
                        // Copies the thread's formatting culture into its UI culture, which the
                        // resource lookup uses; this changes the thread's state for all code that
                        // runs on it afterwards.
                        if (System.Threading.Thread.CurrentThread.CurrentCulture != System.Threading.Thread.CurrentThread.CurrentUICulture)
                        {
                            System.Threading.Thread.CurrentThread.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentCulture;
                        }
                    }
                    catch { }

                    // The resource key is the type name, an underscore and the member name, so
                    // Color.Red is looked up as "Color_Red".
                    ret = global::Lorbenix.GenericLib.Properties.EnumsResources.ResourceManager.GetString(inColumnEnum.GetType().Name + "_" + inColumnEnum.ToString());
                }
            }
            catch
            {
            }

            try
            {
                if (string.IsNullOrEmpty(ret))
                {
                    if (enumType.IsEnum)
                    {
                        LoadEnumTexts(enumType);
                        if (sTexts.ContainsKey(inColumnEnum))
                        {
                            ret = sTexts[inColumnEnum];
                        }
                    }
                    else
                    {
                        ret = inColumnEnum.ToString();
                    }
                }
            }
            catch
            {
            }

            return ret;
        }

        private static void LoadEnumTexts(Type inEnumType)
        {
            // The unlocked check reads the published null texts, and a type appears there only in
            // the same publish step that put its texts in sTexts. sLoaded is checked again under
            // the lock, so two threads never load the same type twice.
            if (!sNullTexts.ContainsKey(inEnumType))
            {
                lock (sLoaded)
                {
                    if (!sLoaded.Contains(inEnumType))
                    {
                        // Copies are filled instead of the live dictionaries, so readers outside
                        // the lock never see a dictionary while it is being changed.
                        Dictionary<object, string> texts = new Dictionary<object, string>(sTexts);
                        Dictionary<Type, string> nullTexts = new Dictionary<Type, string>(sNullTexts);
                        object[] attributes = inEnumType.GetCustomAttributes(typeof(NullValueDescriptionAttribute), false);
                        string description = null;

                        if (attributes != null && attributes.Length != 0)
                        {
                            description = (attributes[0] as NullValueDescriptionAttribute).Description;
                        }

                        nullTexts[inEnumType] = (string.IsNullOrEmpty(description) ? string.Empty : description);

                        foreach (Enum enumValue in Enum.GetValues(inEnumType))
                        {
                            // Reads the DescriptionAttribute of the member named by the value.
                            attributes = inEnumType.GetMember(enumValue.ToString())[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
                            string text = enumValue.ToString();
                            if (attributes != null && attributes.Length != 0)
                            {
                                text = (attributes[0] as DescriptionAttribute).Description;
                            }

                            texts[enumValue] = (string.IsNullOrEmpty(text) ? enumValue.ToString() : text);
                        }
                        // The filled copies are published whole, texts before null texts, so a
                        // reader that passes the outer check sees a complete set.
                        sTexts = texts;
                        sNullTexts = nullTexts;
                        sLoaded.Add(inEnumType);
                    }
                }
            }
        }


        /// <summary>
        /// Finds the enum member whose DescriptionAttribute text equals the string exactly, with
        /// case sensitivity. A member without that attribute matches by its name instead, while a
        /// member that has it never matches by name. When nothing matches, the result is
        /// default(T), the zero value, even if no member has that value. A non-enum T throws
        /// InvalidOperationException.
        /// </summary>
        public static T GetEnumValueFromDescription<T>(string description)
        {
            Type type = typeof(T);
            if (!type.IsEnum)
            {
                throw new InvalidOperationException();
            }
            foreach (System.Reflection.FieldInfo field in type.GetFields())
            {
                DescriptionAttribute attribute = System.Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) as DescriptionAttribute;
                if (attribute != null)
                {
                    if (attribute.Description == description)
                    {
                        return (T)field.GetValue(null);
                    }
                }
                else
                {
                    if (field.Name == description)
                    {
                        return (T)field.GetValue(null);
                    }
                }
            }
            return default(T);
        }
    }
}
