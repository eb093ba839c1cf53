using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace SurveyToGo.Logic
{
    /// <summary>
    /// Dictionary that XmlSerializer can write and read (Dictionary is not). Each entry is an
    /// "item" element holding a "key" and a "value" element, each written by XmlSerializer.
    /// XmlSerializer cannot write a member typed Enum (as in SurveyProperties.EnumProperties), so
    /// such a member goes into two attributes of the "value" element: its name holds the enum
    /// member name and name + "Type" the enum's type.
    /// </summary>
    [XmlRoot("dictionary")]
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
    {
        #region IXmlSerializable

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader inReader)
        {
            XmlSerializer lKeySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer lValueSerializer = CreateValueSerializer();
            PropertyInfo[] lEnumProps = GetEnumProperties();

            bool lWasEmpty = inReader.IsEmptyElement;
            inReader.Read();
            if (lWasEmpty)
            {
                return;
            }

            inReader.MoveToContent();
            while (inReader.NodeType != XmlNodeType.EndElement)
            {
                inReader.ReadStartElement("item");

                inReader.ReadStartElement("key");
                TKey lKey = (TKey)lKeySerializer.Deserialize(inReader);
                inReader.ReadEndElement();

                inReader.MoveToContent();
                Dictionary<PropertyInfo, object> lEnums = new Dictionary<PropertyInfo, object>();
                foreach (PropertyInfo lProp in lEnumProps)
                {
                    string lName = inReader.GetAttribute(lProp.Name);
                    string lTypeName = inReader.GetAttribute(lProp.Name + "Type");
                    if (lName != null && lTypeName != null)
                    {
                        lEnums[lProp] = Enum.Parse(Type.GetType(lTypeName, true), lName);
                    }
                }
                inReader.ReadStartElement("value");
                object lValue = lValueSerializer.Deserialize(inReader);
                foreach (KeyValuePair<PropertyInfo, object> lEnum in lEnums)
                {
                    lEnum.Key.SetValue(lValue, lEnum.Value, null);
                }
                inReader.ReadEndElement();

                inReader.ReadEndElement();
                this.Add(lKey, (TValue)lValue);
                inReader.MoveToContent();
            }
            inReader.ReadEndElement();
        }

        public void WriteXml(XmlWriter inWriter)
        {
            XmlSerializer lKeySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer lValueSerializer = CreateValueSerializer();
            PropertyInfo[] lEnumProps = GetEnumProperties();

            foreach (KeyValuePair<TKey, TValue> lPair in this)
            {
                inWriter.WriteStartElement("item");

                inWriter.WriteStartElement("key");
                lKeySerializer.Serialize(inWriter, lPair.Key);
                inWriter.WriteEndElement();

                inWriter.WriteStartElement("value");
                foreach (PropertyInfo lProp in lEnumProps)
                {
                    object lEnum = (lPair.Value == null) ? null : lProp.GetValue(lPair.Value, null);
                    if (lEnum != null)
                    {
                        inWriter.WriteAttributeString(lProp.Name, lEnum.ToString());
                        inWriter.WriteAttributeString(lProp.Name + "Type", lEnum.GetType().AssemblyQualifiedName);
                    }
                }
                lValueSerializer.Serialize(inWriter, lPair.Value);
                inWriter.WriteEndElement();

                inWriter.WriteEndElement();
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// The value's public properties typed Enum.
        /// </summary>
        private static PropertyInfo[] GetEnumProperties()
        {
            List<PropertyInfo> lProps = new List<PropertyInfo>();
            foreach (PropertyInfo lProp in typeof(TValue).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (lProp.PropertyType == typeof(Enum) && lProp.CanWrite && lProp.GetIndexParameters().Length == 0)
                {
                    lProps.Add(lProp);
                }
            }
            return lProps.ToArray();
        }

        /// <summary>
        /// XmlSerializer for the value, leaving out its Enum-typed properties.
        /// </summary>
        private static XmlSerializer CreateValueSerializer()
        {
            XmlAttributeOverrides lOverrides = new XmlAttributeOverrides();
            foreach (PropertyInfo lProp in GetEnumProperties())
            {
                XmlAttributes lIgnore = new XmlAttributes();
                lIgnore.XmlIgnore = true;
                lOverrides.Add(typeof(TValue), lProp.Name, lIgnore);
            }
            return new XmlSerializer(typeof(TValue), lOverrides);
        }

        #endregion
    }
}
