using System;
using System.Collections;
using System.Xml;
using System.Xml.Serialization;

namespace SurveyToGo.Pocket.ExtraTools 
{
    /// <summary>
    /// XmlSerializerCache allows you to reuse serializers to gain maximum speed in your application.
    /// </summary>
    public class XmlSerializerCache 
    {
        // We use a Hashtable to store references to our cached serializers
        private static Hashtable table;
        // Create a static constructor to initialize our Hashtable
        static XmlSerializerCache() 
        {
            table = new Hashtable();
        }
        // The class constructor is private to prevent users from attempting to instantiate it.
        private XmlSerializerCache()
        {
        }
        public static XmlSerializer GetXmlSerializer(Type type
            , string defaultNamespace)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            // Two threads could try to read the XmlSerializer at the same time.
            lock (table.SyncRoot)
            {
                string key;
                if (defaultNamespace == null || defaultNamespace.Length == 0)
                {
                    key = type.FullName + "#";
                }
                else
                {
                    key = type.FullName + "#" + defaultNamespace;
                }

                object ret = table[key];

                if (ret == null)
                {
                    // The first time the Xml Serializer is seen it
                    // will have to be created and then cached for
                    // the rest of the app session.
                    ret = new XmlSerializer(type, defaultNamespace);
                    table.Add(key, ret);
                }
                return ret as XmlSerializer;
            }
        }
    }
 }
