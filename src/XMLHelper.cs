/*
 * Writes a T to a file as indented XML and reads it back with XmlSerializer; each method opens the
 * file itself and lets any exception reach the caller.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;


public class XMLHelper
{
    public static void Serialize<T>(T dataToSerialize, string filePath)
    {
        try
        {
            // FileMode.Create empties an existing file before anything is written to it.
            using (Stream dataFile = File.Open(filePath, FileMode.Create, FileAccess.ReadWrite))
            {
                var serializer = new XmlSerializer(typeof(T));
                XmlTextWriter xmlTextWriter = new XmlTextWriter(dataFile, Encoding.Default);
                xmlTextWriter.Formatting = Formatting.Indented;
                serializer.Serialize(xmlTextWriter, dataToSerialize);
                // Closing the writer flushes the buffered XML before the using block disposes the
                // stream.
                xmlTextWriter.Close();
            }
        }
        catch
        {
            // Rethrows with the original stack trace; the catch adds no handling.
            throw;
        }
    }

    public static T Deserialize<T>(string filePath)
    {
        try
        {
            var serializer = new XmlSerializer(typeof(T));
            T deserializedData;
            using (Stream dataFile = File.Open(filePath, FileMode.Open, FileAccess.Read))
            using (XmlReader xmlReader = XmlReader.Create(dataFile, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
            {
                deserializedData = (T)serializer.Deserialize(xmlReader);
            }
            return deserializedData;
        }
        catch
        {
            throw;
        }
    }
}
