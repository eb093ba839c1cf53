/*
 * Wraps a value of ItemType so that XmlSerializer can store and restore it even when its run-time
 * type is a subtype. WriteXml records the assembly-qualified name of the run-time type in a "type"
 * attribute and serializes the value with a serializer for that type; ReadXml reads the attribute
 * to pick the same serializer. Implicit conversions switch between a value and its wrapper, and a
 * null value becomes a null wrapper.
 */
using System;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;

namespace Lorbenix.GenericLib
{
    public class CustomSerializer<ItemType> : IXmlSerializable
    {
        private ItemType _parameters;

        public static implicit operator CustomSerializer<ItemType>(ItemType p)
        {
            if (p != null)
                return new CustomSerializer<ItemType>(p);
            return null;
        }

        public static implicit operator ItemType(CustomSerializer<ItemType> p)
        {
            if (!ReferenceEquals(p, null) && !p.Equals(default(ItemType)))
                return p.Parameters;
            return default(ItemType);
        }

        public CustomSerializer()
        {

        }

        public CustomSerializer(ItemType parameters)
        {
            _parameters = parameters;
        }

        public ItemType Parameters
        {
            get { return _parameters; }
        }

        #region IXmlSerializable Members

        XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Throws XmlException when the name cannot be resolved or is not assignable to ItemType.
        /// Otherwise it steps into the wrapper element, deserializes the single child with that
        /// type's serializer and consumes the closing tag.
        /// </summary>
        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            string typeName = reader.GetAttribute("type");
            Type instanceType = Type.GetType(typeName);
            if (instanceType == null || !typeof(ItemType).IsAssignableFrom(instanceType))
                throw new XmlException("Type '" + typeName + "' is not a " + typeof(ItemType).FullName + ".");
            reader.ReadStartElement();
            _parameters = (ItemType)new XmlSerializer(instanceType).Deserialize(reader);
            reader.ReadEndElement();
        }


        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            // Parameters must be non-null here, because its run-time type names both the attribute
            // and the serializer.
            writer.WriteAttributeString("type", Parameters.GetType().AssemblyQualifiedName);
            XmlSerializer xmlSer = new XmlSerializer(Parameters.GetType());
            xmlSer.Serialize(writer, _parameters);
        }

        #endregion
    }
}
