/*
 * Extension methods that round-trip objects through XML text with XmlSerializer.
 */
using System.IO;
using System.Xml.Serialization;

namespace ADlive
{
    public static class SerialXML
    {
        public static string SerializeObject<T>(this T toSerialize)
        {
            // The serializer is built from the runtime type, so a derived object is written with
            // its own members.
            XmlSerializer xmlSerializer = new XmlSerializer(toSerialize.GetType());

            using (StringWriter textWriter = new StringWriter())
            {
                xmlSerializer.Serialize(textWriter, toSerialize);
                return textWriter.ToString();
            }
        }

        public static T DeserializeObject<T>(this T objType, string value)
        {
            // objType only supplies the type and its contents are ignored; a null objType throws
            // on GetType.
            XmlSerializer xmlSerializer = new XmlSerializer(objType.GetType());

            using (StringReader textReader = new StringReader(value))
            {
                return (T)xmlSerializer.Deserialize(textReader);
            }
        }
    }
}
