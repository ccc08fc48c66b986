// Stand-in for the DAM calculation engine: its input and output to XML and back.
namespace Quarovan.DamEngine.Io
{
    using System.IO;
    using System.Xml.Serialization;
    using Quarovan.DamEngine.Io.XmlInput;
    using Quarovan.DamEngine.Io.XmlOutput;

    public static class DamXmlSerialization
    {
        public static string SaveInputAsXmlString(Input input)
        {
            return SaveAsXmlString(input);
        }

        public static Input LoadInputFromXmlString(string xml)
        {
            return (Input)new XmlSerializer(typeof(Input)).Deserialize(new StringReader(xml));
        }

        public static string SaveOutputAsXmlString(Output output)
        {
            return SaveAsXmlString(output);
        }

        public static Output LoadOutputFromXmlString(string xml)
        {
            return (Output)new XmlSerializer(typeof(Output)).Deserialize(new StringReader(xml));
        }

        public static void SaveOutputAsXmlFile(string fileName, Output output)
        {
            using (var stream = File.Create(fileName))
            {
                new XmlSerializer(typeof(Output)).Serialize(stream, output);
            }
        }

        private static string SaveAsXmlString<T>(T value)
        {
            var writer = new StringWriter();
            new XmlSerializer(typeof(T)).Serialize(writer, value);
            return writer.ToString();
        }
    }
}
