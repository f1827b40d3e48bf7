using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace GameLibrary.Persistence
{
    /// <summary>
    /// Turns objects into XML text and back with the XmlSerializer. Saves, resources, recorded
    /// actions and server replies all use this format.
    /// </summary>
    public static class ClassSerializer
    {
        private static readonly XmlWriterSettings WriterSettings = new XmlWriterSettings
        {
            Encoding = new UTF8Encoding(false),
            Indent = true
        };

        /// <summary>
        /// Writes the object as UTF-8 XML text.
        /// </summary>
        public static string Serialize<T>(T value)
        {
            var serializer = new XmlSerializer(typeof(T));
            using (var stream = new MemoryStream())
            {
                using (var writer = XmlWriter.Create(stream, WriterSettings))
                {
                    serializer.Serialize(writer, value);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        /// <summary>
        /// Reads an object from XML text; null or empty text gives default(T).
        /// </summary>
        public static T Deserialize<T>(string xml)
        {
            if (string.IsNullOrEmpty(xml))
            {
                return default(T);
            }

            var serializer = new XmlSerializer(typeof(T));
            using (var reader = new StringReader(xml))
            {
                return (T)serializer.Deserialize(reader);
            }
        }
    }
}
