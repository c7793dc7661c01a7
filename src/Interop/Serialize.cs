/*
 * Writes an object as XML to a file or a string, or as BinaryFormatter bytes to a file or an
 * array. The file and array methods catch every exception and report failure as false or null,
 * while ToXMLstring lets exceptions reach the caller. The XML file overload without extra types
 * writes in the ANSI code page of the de-DE culture, which Deserialize.FromXMLfile reads with the
 * same encoding. The overload with extra types writes through XmlSerializer's default UTF-8
 * encoding instead.
 */
using System;
using System.IO;
using System.Text;
using System.Globalization;
using System.Xml.Serialization;




namespace Interop
{
    public static class Serialize
    {
        public static Boolean ToXMLfile(object _object, string _filename)
        {
            CultureInfo specCulture = new CultureInfo("de-DE");
            // In .NET 6 the legacy Windows code pages are only available after this provider is
            // registered, so GetEncoding on the next line depends on it; it runs on every call.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            Encoding iso = Encoding.GetEncoding(specCulture.TextInfo.ANSICodePage);

            bool ret = true;
            try
            {
                XmlSerializer obj = new XmlSerializer(_object.GetType());
                // The false argument overwrites an existing file instead of appending to it.
                using StreamWriter file = new StreamWriter(_filename, false, iso);
                obj.Serialize(file, _object);
                file.Close();
            }
            catch (Exception)
            {
                ret = false;
            }
            return (ret);
        }

        /// <summary>
        /// _AddTypes names further types the serializer must know, such as derived types stored in
        /// members declared with a base type.
        /// </summary>
        public static Boolean ToXMLfile(object _object, string _filename, Type[] _AddTypes)
        {
            Boolean ret = true;

            try
            {
                XmlSerializer obj = new XmlSerializer(_object.GetType(), _AddTypes);
                // FileMode.Create truncates an existing file before writing.
                using FileStream file = new FileStream(_filename, FileMode.Create);
                obj.Serialize(file, _object);
                file.Close();
            }
            catch
            {
                ret = false;
            }

            return ret;
        }

        public static string ToXMLstring(object _object)
        {
            XmlSerializer obj = new XmlSerializer(_object.GetType());

            MemoryStream ms = new MemoryStream();
            StreamReader sr = new StreamReader(ms);
            obj.Serialize(ms, _object);
            // The reader wraps the same stream it was written to, so the position must go back to
            // 0 before ReadToEnd, or the result would be empty.
            ms.Position = 0;
            return (sr.ReadToEnd());
        }

        public static Boolean ToBinaryFile(object _object, string _filename)

        {
            bool ret = true;

            try
            {
                using FileStream file = new FileStream(_filename, FileMode.Create);
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                formatter.Serialize(file, _object);
                file.Close();
            }
            catch
            {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Returns null instead of throwing when serialization fails, for example on a type not
        /// marked serializable.
        /// </summary>
        public static byte[] ToBinary(object _object)
        {
            byte[] ret;
            try
            {
                MemoryStream ms = new MemoryStream();
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                formatter.Serialize(ms, _object);
                ms.Close();
                // ToArray still returns the written bytes after Close on a MemoryStream.
                ret = ms.ToArray();
            }
            catch (Exception)
            {
                ret = null;
            }
            return ret;
        }



    }
}
