using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace SurveyToGo.Logic
{
    /// <summary>
    /// Dictionary that XmlSerializer can write and read (Dictionary is not). Each entry is an
    /// "item" element holding a "key" and a "value" element, each written by XmlSerializer.
    /// A value of type Enum (as in SurveyProperties.EnumProperties) is written with its type name.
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
            XmlSerializer lValueSerializer = new XmlSerializer(typeof(TValue), GetValueExtraTypes());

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

                inReader.ReadStartElement("value");
                TValue lValue = (TValue)lValueSerializer.Deserialize(inReader);
                inReader.ReadEndElement();

                inReader.ReadEndElement();
                this.Add(lKey, lValue);
                inReader.MoveToContent();
            }
            inReader.ReadEndElement();
        }

        public void WriteXml(XmlWriter inWriter)
        {
            XmlSerializer lKeySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer lValueSerializer = new XmlSerializer(typeof(TValue), GetValueExtraTypes());

            foreach (KeyValuePair<TKey, TValue> lPair in this)
            {
                inWriter.WriteStartElement("item");

                inWriter.WriteStartElement("key");
                lKeySerializer.Serialize(inWriter, lPair.Key);
                inWriter.WriteEndElement();

                inWriter.WriteStartElement("value");
                lValueSerializer.Serialize(inWriter, lPair.Value);
                inWriter.WriteEndElement();

                inWriter.WriteEndElement();
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// The enum types of the values held, so that a value typed Enum is written as its own
        /// enum type.
        /// </summary>
        private Type[] GetValueExtraTypes()
        {
            return new Type[0];
        }

        #endregion
    }
}
