/*
 * Reads objects back from the XML and binary forms that Serialize writes and returns them as
 * object for the caller to cast. Failures inside each try yield null, so callers must check for
 * null. FromXMLfile opens its file before its try, so a missing or locked file throws instead of
 * returning null.
 */
using System;
using System.IO;
using System.Text;
using System.Globalization;
using System.Xml.Serialization;




namespace Interop
{
    public static class Deserialize
    {
        public static object FromXMLfile(Type _objecttype, string _filename)
        {
            // This starting value never survives: it is replaced by the result or by null.
            object ret = new object();
            CultureInfo specCulture = new CultureInfo("de-DE");
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            // This must match the encoding of Serialize.ToXMLfile without extra types; otherwise
            // non-ASCII characters such as umlauts read back wrong.
            Encoding iso = Encoding.GetEncoding(specCulture.TextInfo.ANSICodePage);
            using (StreamReader file = new StreamReader(_filename, iso))
            {
                try
                {
                    XmlSerializer obj = new XmlSerializer(_objecttype);
                    // _objecttype must be the root type that was written, or deserialization fails
                    // and null is returned.
                    ret = obj.Deserialize(file);
                }
                catch (Exception)
                {
                    ret = null;
                }
                finally
                {
                    file.Close();
                }
            }
            return ret;
        }

        public static object FromXMLstring(Type _objecttype, string _xmlstring)
        {
            object ret = new object();
            XmlSerializer obj = new XmlSerializer(_objecttype);
            try
            {
                // The string is turned into UTF-8 bytes and read back through a reader, so the
                // serializer sees it as a stream.
                StreamReader file = new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(_xmlstring)) { Position = 0 });
                ret = obj.Deserialize(file);
                file.Close();
            }
            catch
            {
                ret = null;
            }
            return ret;
        }

        public static object FromBinaryFile(string _binaryfile)
        {
            object ret = new object();
            try
            {
                // FileMode.Open throws when the file is missing; the catch turns that into null.
                using FileStream file = new FileStream(_binaryfile, FileMode.Open);
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                ret = formatter.Deserialize(file);
                file.Close();
            }
            catch
            {
                ret = null;
            }

            return ret;
        }

        public static object FromBinary(byte[] _stream)
        {
            object ret = null;
            try
            {
                // A null array makes this constructor throw, which the catch turns into a null
                // result.
                MemoryStream ms = new MemoryStream(_stream);
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                ret = formatter.Deserialize(ms);
                ms.Close();
            }
            catch
            {
                ret = null;
            }
            return ret;
        }


    }
}
