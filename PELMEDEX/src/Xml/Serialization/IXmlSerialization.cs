/*
 * Saves an object as XML to a file path, file stream, XmlWriter, TextWriter, XmlDocument or
 * string; the autoClose overloads say whether the target is closed afterwards.
 */
using System.IO;
using System.Xml;

namespace PELMEDEX.Xml.Serialization
{
    public interface IXmlSerialization
    {
        void Save(string filePath);

        void Save(FileStream fileStream);

        void Save(FileStream fileStream, bool autoClose);

        void Save(XmlWriter writer);

        void Save(XmlWriter writer, bool autoClose);

        void Save(TextWriter writer);

        void Save(TextWriter writer, bool autoClose);

        void Save(XmlDocument xmlDocument);

        string SaveToString();
    }
}
