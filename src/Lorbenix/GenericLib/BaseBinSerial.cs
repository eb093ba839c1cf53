/*
 * Turns objects into bytes or Base64 text with the .NET binary or SOAP formatters, and rebuilds
 * them from that data. Subclasses take part in custom serialization through this base class.
 * Writing goes through GetObjectData, which calls the SetToSerial override. Reading goes through
 * the protected SerializationInfo constructor, which calls the InitFromSerial override. During
 * either call the info is held in mSerialInfo, so the SetValue and GetValue helpers only work
 * inside those overrides. On reading, the nested binder maps type names to types and rejects any
 * resolved type outside a fixed set.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization.Formatters.Soap;
using System.Reflection;

namespace Lorbenix.GenericLib
{
	[Serializable]
	public abstract class BaseBinSerial : ISerializable, IDeserializationCallback
	{
		/// <summary>
		/// Set only while GetObjectData or the deserializing constructor runs, and reset to null
		/// afterwards; at any other time the helpers below hit a null reference, catch it and do
		/// nothing.
		/// </summary>
		SerializationInfo mSerialInfo;

		protected BaseBinSerial()
		{
		}

		public byte[] Serialize(bool inSOAP)
		{
			MemoryStream memStream = new MemoryStream();
			if (inSOAP)
			{
				SoapFormatter soapFormatter = new SoapFormatter();
				// Simple writes only the assembly name, not its full identity, so the stream can
				// still be read after the assembly's version changes.
				soapFormatter.AssemblyFormat = FormatterAssemblyStyle.Simple;
				soapFormatter.Serialize(memStream,this);
			}
			else
			{
				BinaryFormatter binFormatter = new BinaryFormatter();
				binFormatter.AssemblyFormat = FormatterAssemblyStyle.Simple;
				binFormatter.Serialize(memStream,this);
			}
			// ToArray copies just the written bytes, which is why the stream can be closed before
			// returning.
			byte[] outArr = memStream.ToArray();
			memStream.Close();
			return outArr;
		}
		
		public string SerializeToBase64(bool inSOAP)
		{
			return Convert.ToBase64String(Serialize(inSOAP));
		}

		/// <summary>
		/// Base64 overload: the text is decoded to bytes and passed to the byte-array overload, so
		/// it has the same binder and the same default-on-failure result.
		/// </summary>
		public static T Deserialize<T>(bool inSOAP, string inData, Assembly inLookForTypesHere)
			where T: ISerializable
		{
			return Deserialize<T>(inSOAP, Convert.FromBase64String(inData), inLookForTypesHere);
		}

		//--

		private static SerializationBinder CreateBinder(SerializationBinder inBinder, Assembly inLookForTypesHere)
		{
			return new MyBinder(inBinder, inLookForTypesHere);
		}

		//--

		private class MyBinder: SerializationBinder
		{
			/// <summary>
			/// May be null, since the formatters usually have no binder of their own; BindToType
			/// then skips it.
			/// </summary>
			SerializationBinder mBinder;
			Assembly mAssm;

			public MyBinder(SerializationBinder inBinder, Assembly inLookForTypesHere)
			{
				mBinder = inBinder;
				mAssm = inLookForTypesHere;
			}

			/// <summary>
			/// Tries, in order, the parent binder, the given assembly by bare type name, and
			/// Type.GetType with "typeName, assemblyName". A type still not found becomes
			/// DummyClass without the allow check; a found type must pass IsAllowed or a
			/// SerializationException is thrown.
			/// </summary>
			public override Type BindToType(string assemblyName, string typeName)
			{
				Type t = null;

				//Call parent binder
				if (mBinder != null)
				{
					t = mBinder.BindToType(assemblyName, typeName);
				}

				if (t == null && mAssm != null)
				{
					// Only the type name is used here, so a matching name in mAssm wins whatever
					// assembly the stream names.
					t = mAssm.GetType(typeName);
				}

				if (t == null)
				{
					t = Type.GetType(String.Format("{0}, {1}", typeName, assemblyName), false);
				}

				//If null, load a dummy type so that we can bypass bugs and non support types
				if (t == null)
				{
					t = typeof(MyBinder.DummyClass);
				}
				else if (!IsAllowed(t))
				{
					throw new SerializationException("Type not allowed: " + typeName);
				}
			
				return t;
			}

			//Only the given assembly's types, serial objects and the plain values and collections they hold
			private bool IsAllowed(Type inType)
			{
				// An array is judged by its element type, recursively, so int[][] is allowed
				// because int is primitive.
				if (inType.IsArray)
				{
					return IsAllowed(inType.GetElementType());
				}
				if (inType.IsGenericType)
				{
					foreach (Type arg in inType.GetGenericArguments())
					{
						if (!IsAllowed(arg))
						{
							return false;
						}
					}
					// Every generic argument must pass before the open definition is checked. For
					// example, List<int> passes because int is primitive and List<> sits in
					// System.Collections.Generic, and int? passes because its definition equals
					// Nullable<>.
					inType = inType.GetGenericTypeDefinition();
				}
				return (mAssm != null && inType.Assembly == mAssm) || typeof(BaseBinSerial).IsAssignableFrom(inType)
					|| inType.IsPrimitive || inType.IsEnum || inType == typeof(string) || inType == typeof(decimal)
					|| inType == typeof(DateTime) || inType == typeof(TimeSpan) || inType == typeof(Guid) || inType == typeof(Nullable<>)
					|| inType.Namespace == "System.Collections.Generic";
			}

			
			[Serializable]
			public class DummyClass: ISerializable
			{
				/// <summary>
				/// Takes the data of an unresolved type and keeps none of it, so that object is
				/// rebuilt empty.
				/// </summary>
				public DummyClass(SerializationInfo inInfo, StreamingContext inContext)
				{
				}
				#region ISerializable Members

				public void GetObjectData(SerializationInfo info, StreamingContext context)
				{
					throw new Exception("The method or operation is not implemented.");
				}

				#endregion
			}
		}

		//--

		public static T Deserialize<T>(bool inSOAP, byte[] inData, Assembly inLookForTypesHere)
			where T : ISerializable
		{
			// Any exception during reading, including a failed cast to T, is caught, so the caller
			// gets default(T) (null for a class) instead of an error.
			T outObj = default(T);

			try
			{
				
				MemoryStream memStream = new MemoryStream(inData);
	
				if (inSOAP)
				{
					SoapFormatter soapFormatter = new SoapFormatter();
					soapFormatter.Binder = CreateBinder(soapFormatter.Binder, inLookForTypesHere);
					outObj = (T)soapFormatter.Deserialize(memStream);
				}
				else
				{
					BinaryFormatter binFormatter = new BinaryFormatter();
					binFormatter.Binder = CreateBinder(binFormatter.Binder, inLookForTypesHere);
					outObj = (T)binFormatter.Deserialize(memStream);
				}
				memStream.Close();
			}
			catch (Exception ex)
			{
				ex.ToString();
			}
						
			return outObj;
		}

		//--
		protected BaseBinSerial(SerializationInfo inInfo, StreamingContext inContext)
		{

			// Exposes the incoming info so the InitFromSerial override can read it with the
			// GetValue helpers. Its exceptions are dropped, leaving fields it did not reach at
			// their defaults.
			mSerialInfo = inInfo;

			try
			{
				InitFromSerial();
			}
			catch
			{
			}
			mSerialInfo = null;
		}

		//--

		protected virtual void InitFromSerial()
		{
		}
		/// <summary>
		/// Called from GetObjectData while mSerialInfo is set; overrides store their fields here
		/// with SetValue.
		/// </summary>
		protected virtual void SetToSerial()
		{
		}


		//----

		protected void SetValue<T>(string inName, T inObject)
		{
			try
			{
				// Stores the value under typeof(T) rather than its runtime type. Errors such as a
				// duplicate name are ignored.
				mSerialInfo.AddValue(inName, inObject, typeof(T));
			}
			catch
			{
			}
		}

		protected object GetValue(string inName)
		{
			object outObj = null;

			try
			{
				// Searches by enumeration instead of mSerialInfo.GetValue, so a missing name gives
				// null and the stored object comes back with no type conversion.
				SerializationInfoEnumerator sEnum = mSerialInfo.GetEnumerator();

				while (sEnum.MoveNext())
				{
					if (sEnum.Current.Name == inName)
					{
						outObj = sEnum.Current.Value;
						break;
					}
				}
			}
			catch
			{
			}

			return outObj;
		}


		protected T GetValueRef<T>(string inName) where T: class
		{
			T outObj = default(T);
		
			try
			{
				// A missing name or a value that cannot be converted to T gives null.
				outObj = (T)mSerialInfo.GetValue(inName, typeof(T));

			}
			catch
			{
			}

			return outObj;
		}


		protected T? GetValueValue<T>(string inName) 
			where T: struct
		{

			T? outObj = default(T?);
		
			try
			{
				// Returns null, not default(T), when the name is missing or conversion fails, so
				// callers can tell absence from a zero value.
				outObj = (T?)mSerialInfo.GetValue(inName, typeof(T));
			}
			catch
			{
			}

			return outObj;
		}

		//---------------------

		#region ISerializable Members

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// The field is cleared on both paths. If SetToSerial fails, the exception is rethrown
			// so the formatter stops writing.
			mSerialInfo = info;
			
			try
			{
				SetToSerial();
			}
			catch
			{
				mSerialInfo = null;
				throw;
			}
			mSerialInfo = null;
		}

		#endregion

		/// <summary>
		/// Does nothing by default; the formatter calls it after the whole object graph is rebuilt,
		/// and subclasses can override it.
		/// </summary>
		public virtual void OnDeserialization(object sender)
		{
		}
	}
}
