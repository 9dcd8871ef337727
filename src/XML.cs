/*
 * Converts objects to and from XML with XmlSerializer, using the runtime type when writing and T
 * when reading. Strings, files and Unity Resources text are supported; file and resource loaders
 * turn text into UTF-8 bytes and share one parser. The file and parse paths log failures with
 * Debug.LogError and return false or default(T), while the string methods let exceptions
 * propagate.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Xml;
using System.Xml.Serialization;

public static class XML
{
    public static string SerializeToString(object obj)
    {
        XmlSerializer serializer = new XmlSerializer(obj.GetType());
        var writer = new StringWriter();
        serializer.Serialize(writer, obj);
        string result = writer.ToString();
        writer.Close();
        return result;
    }

    public static T DeserializeFromString<T>(string xml)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        var reader = new StringReader(xml);
        T result = (T)serializer.Deserialize(reader);
        reader.Close();
        return result;
    }

    public static bool SaveToFile(string fileName, object obj)
    {
        try
        {
            // Any exception, a null obj included, is logged and reported as false.
            XmlSerializer xmlSerializer = new XmlSerializer(obj.GetType());
            // Overwrites any existing file, encoded as UTF-8; the file is closed even when
            // serialization throws.
            using (var writer = new StreamWriter(fileName, false, Encoding.UTF8))
            {
                xmlSerializer.Serialize(writer, obj);
                writer.Flush();
                writer.Close();
            }
            return true;
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
            return false;
        }
    }

    public static T LoadFromFile<T>(string fileName)
    {
        // A missing file logs and yields default(T); otherwise the whole text is read and parsed.
        if (!File.Exists(fileName))
        {
            Debug.LogError("File not found: " + fileName);
            return default(T);
        }

        var reader = File.OpenText(fileName);
        string fileText = reader.ReadToEnd();
        reader.Close();
        return Parse<T>(fileText);
    }

    public static T LoadFromResources<T>(string fileName)
    {
        // Resources.Load takes a path relative to a Resources folder, without extension, and
        // returns null when no text asset is found.
        TextAsset txtAsset = (TextAsset)Resources.Load(fileName, typeof(TextAsset));
        if (txtAsset == null)
        {
            Debug.LogError("File not found: " + fileName);
            return default(T);
        }

        return Parse<T>(txtAsset.text);
    }

    // Xml parsing is FUCKED UP ! Use text based scripts instead (best solution is Json)
    static T Parse<T>(byte[] bytes)
    {
        T result = default(T);
        XmlTextReader reader = null;
        MemoryStream stream = new MemoryStream(bytes);
        try
        {
            reader = new XmlTextReader(stream);
            // A null resolver stops external resources such as DTDs being fetched; turning off
            // Normalization keeps whitespace and character values as written.
            reader.XmlResolver = null;
            // Default is { Normalization = true }
            reader.Normalization = false;
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
            result = (T)xmlSerializer.Deserialize(reader);
        }
        catch (Exception e)
        {
            // XmlSerializer wraps errors in InvalidOperationException, so the inner exception
            // carries the detail.
            Debug.LogError(e.Message + "\n" + e.ToString());
            if (e.InnerException != null)
            {
                Debug.LogError(e.InnerException.Message + "\n" + e.InnerException.ToString());
            }
            result = default(T);
        }
        finally
        {
            if (reader != null)
            {
                reader.Close();
                reader = null;
            }
        }
        stream.Close();
        stream = null;
        return result;
    }

    static T Parse<T>(string text)
    {
        return Parse<T>(Encoding.UTF8.GetBytes(text));
    }
}
