/*
 * Pairs a value with display text and builds arrays of such pairs from arrays or enum types. Text
 * comes from the caller, a delegate, the value's ToString, or for enums from a Description
 * attribute or a localized lookup. An ObjectString without text prints its wrapped object, sorts
 * by text and hashes by the wrapped object.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;

namespace Lorbenix.GenericLib
{
	/// <summary>
	/// Summary description for ObjectString.
	/// </summary>
	public class ObjectString<T> : IComparable<ObjectString<T>>
	{
		private T mObject;
		private string mString;
		/// <summary>
		/// These hold the names of the String and Value properties, for places that take a display
		/// or value member by name.
		/// </summary>
		public static readonly string DisplayMember = "String";
		public static readonly string ValueMember = "Value";

		/// <summary>
		/// A null ObjectString throws here because o is dereferenced.
		/// </summary>
		public static implicit operator T(ObjectString<T> o)
		{
			return o.mObject;
		}

		public ObjectString(T inObject)
		{
			this.mObject = inObject;
			Type enumType = typeof(T);
			// Only enum types get text here; for any other T the text stays null, so String
			// returns null and ToString falls back to the object.
			if (enumType.IsSubclassOf(typeof(Enum)))
			{
				this.mString = ObjectStringUtils.DisplayNameFromEnum(inObject);
			}
		}
		public ObjectString(T inObject, string inString)
		{
			this.mObject = inObject;
			this.mString = inString;
		}

		public override string ToString()
		{
			if (this.mString == null)
			{
				return this.mObject.ToString();
			}
			return this.mString;
		}

		public string String
		{
			get { return mString; }
		}
		public T Value
		{
			get { return mObject; }
		}

		#region IComparable Members

		public int CompareTo(ObjectString<T> other)
		{
			// A null String counts as empty text, so two objects without text compare equal.
			return (this.String ?? string.Empty).CompareTo(other.String ?? string.Empty);
		}

		public override int GetHashCode()
		{
			if (this.mObject == null)
			{
				return base.GetHashCode();
			}
			return this.mObject.GetHashCode();
		}        

		#endregion
	}

	public class ObjectStringUtils
	{
		// Utility functions to create ObjectString objects
		public static ObjectString<T>[] FromArray<T>(T[] inArray)
		{
			// A null input gives an empty array, not null; a null element throws on its ToString.
			ObjectString<T>[] retVal = new ObjectString<T>[inArray != null ? inArray.Length : 0];
			if (inArray != null)
			{
				int i = 0;
				foreach (var item in inArray)
				{
					retVal[i++] = new ObjectString<T>(item, item.ToString());
				}
			}
			return retVal;
		}

		public delegate string ToString<T>(T obj);

		public static ObjectString<T>[] FromArray<T>(T[] inArray, ToString<T> inDelegate)
		{
			return FromArray(inArray, inDelegate, null);
		}

		// Convert Object to string 
		public static ObjectString<T>[] FromArray<T>(T[] inArray, ToString<T> inDelegate, Predicate<T> inFilter)
		{
			List<ObjectString<T>> retVal = new List<ObjectString<T>>();
			if (inArray != null)
			{
				foreach (var item in inArray)
				{
					if (inFilter == null || inFilter(item))
					{
						retVal.Add(new ObjectString<T>(item, inDelegate(item)));
					}
				}
			}
			return retVal.ToArray();
		}

		public static void Sort<T>(ObjectString<T>[] ioArray)
		{
			// string.Compare puts a null String before any text.
			Array.Sort<ObjectString<T>>(ioArray, new Comparison<ObjectString<T>>(delegate(ObjectString<T> a, ObjectString<T> b)
			{
				return string.Compare(a.String, b.String);
			}));
		}

		// Convert Enumerator to ObjectString
		public static ObjectString<T>[] FromEnum<T>(T inProperty, params object[] exclude) where T : System.Enum
		{
			return FromEnumInner<T>(inProperty, exclude);
		}

		// Convert Enumerator to ObjectString
		public static ObjectString<T>[] FromEnum<T>(params object[] exclude) where T : System.Enum
		{
			return FromEnumInner(default(T), exclude);
		}

		public static ObjectString<T>[] FromEnumInner<T>(T inValue, params object[] exclude)
		{
			ObjectString<T>[] retVal = null;
			// An enum value is never null, so its runtime type is used; a non-enum T returns null,
			// not an empty array.
			Type enumType = inValue != null ? inValue.GetType() : typeof(T);
			if (enumType.IsSubclassOf(typeof(Enum)))
			{
				List<ObjectString<T>> objArray = new List<ObjectString<T>>();

				foreach (T value in Enum.GetValues(enumType))
				{
					bool shouldExclude = false;
					if (exclude != null)
					{
						foreach(var item in exclude)
						{
							// Enum Equals matches only values of the same enum type, so a plain
							// integer in exclude removes nothing.
							if (value.Equals(item))
							{
								shouldExclude = true;
								break;
							}
						}
					}
					if (!shouldExclude) 
					{
						string descriptionText = System.EnumFormatter.GetEnumDescriptionLocalized<T>(value);
						ObjectString<T> enumObj = new ObjectString<T>(value, descriptionText);
						objArray.Add(enumObj);
					}
				}
				retVal = objArray.ToArray();
			}
			return retVal;
		}

		// Returns Enum Value name attribute (that is defined by the [Description("bla") attribute ?
		public static string DisplayNameFromEnum(object inEnumValue)
		{
			// An undefined value, such as combined flags, gives a null name and GetMember throws;
			// otherwise a Description wins over the field name.
			string fieldName = Enum.GetName(inEnumValue.GetType(), inEnumValue);
			var fi = inEnumValue.GetType().GetMember(fieldName);
			var descr = fi[0].GetCustomAttributes(typeof(DescriptionAttribute), false);

			DescriptionAttribute nameAttr = (descr.Length > 0) ? descr[0] as DescriptionAttribute : null;
			if (nameAttr != null)
			{
				return nameAttr.Description;
			}
			return fieldName;
		}
	}
}
