/*
 * Tests the Interop Serialize and Deserialize helpers: XML through a file and a string, XML files
 * with extra known types for members typed as object, and binary data through a file and a byte
 * array. Failures show up as false from the writers and null from the readers, and the tests
 * expect no exceptions. Part carries the Serializable attribute for the binary path, and
 * NotSerializable has the same shape without it.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Interop;
using Xunit;

namespace MD_Dialogs.Tests
{
    /// <summary>
    /// The attribute lets the binary writer accept Part; the XML tests do not depend on it.
    /// </summary>
    [Serializable]
    public class Part
    {
        public string Name { get; set; }
    }

    public class Holder
    {
        /// <summary>
        /// Because the property is typed as object, Part must be passed as an extra type before a
        /// Part can be written here.
        /// </summary>
        public object Payload { get; set; }
    }

    public class NotSerializable
    {
        public string Name { get; set; }
    }

    public class InteropTests : IDisposable
    {
        private readonly string _dir = Directory.CreateTempSubdirectory("interop").FullName;

        public void Dispose() => Directory.Delete(_dir, true);

        [Fact]
        public void Xml_RoundTripsThroughFileAndString_WrongRootGivesNull()
        {
            string file = Path.Combine(_dir, "part.xml");

            Assert.True(Serialize.ToXMLfile(new Part { Name = "Größe" }, file));

            Assert.Equal("Größe", ((Part)Deserialize.FromXMLfile(typeof(Part), file)).Name);
            // The file's root holds a Part, so reading it as Holder yields null.
            Assert.Null(Deserialize.FromXMLfile(typeof(Holder), file));

            string xml = Serialize.ToXMLstring(new Part { Name = "Maß" });
            Assert.Equal("Maß", ((Part)Deserialize.FromXMLstring(typeof(Part), xml)).Name);
            Assert.Null(Deserialize.FromXMLstring(typeof(Holder), xml));
        }

        [Fact]
        public void XmlFile_NeedsExtraTypesForDerivedMembers()
        {
            var holder = new Holder { Payload = new Part { Name = "Grün" } };
            string file = Path.Combine(_dir, "holder.xml");

            // Without the extra types, the write fails and returns false.
            Assert.False(Serialize.ToXMLfile(holder, Path.Combine(_dir, "without.xml")));
            Assert.True(Serialize.ToXMLfile(holder, file, new[] { typeof(Part) }));

            using var stream = File.OpenRead(file);
            // A plain XmlSerializer given the same extra type reads the file back.
            var read = (Holder)new XmlSerializer(typeof(Holder), new[] { typeof(Part) }).Deserialize(stream);
            Assert.Equal("Grün", ((Part)read.Payload).Name);
        }

        [Fact]
        public void Binary_RoundTripsThroughFileAndBytes_UnserializableGivesFalseOrNull()
        {
            string file = Path.Combine(_dir, "part.bin");

            Assert.True(Serialize.ToBinaryFile(new Part { Name = "Datei" }, file));
            Assert.Equal("Datei", ((Part)Deserialize.FromBinaryFile(file)).Name);
            Assert.Equal("Bytes", ((Part)Deserialize.FromBinary(Serialize.ToBinary(new Part { Name = "Bytes" }))).Name);

            Assert.False(Serialize.ToBinaryFile(new NotSerializable(), Path.Combine(_dir, "not.bin")));
            Assert.Null(Serialize.ToBinary(new NotSerializable()));
            // Both a null byte array and a missing file give null.
            Assert.Null(Deserialize.FromBinary(null));
            Assert.Null(Deserialize.FromBinaryFile(Path.Combine(_dir, "missing.bin")));
        }
    }
}
