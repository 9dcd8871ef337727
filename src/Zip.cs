using System;
using System.IO;
using System.IO.Compression;
using System.Text;

/// <summary>
/// Packs text for saving: UTF-8, GZip, then Base64 so the result is text again.
/// </summary>
public static class Zip
{
	public static string CompressToString(string text)
	{
		using (MemoryStream output = new MemoryStream())
		{
			using (GZipStream zip = new GZipStream(output, CompressionMode.Compress))
			{
				byte[] bytes = Encoding.UTF8.GetBytes(text);
				zip.Write(bytes, 0, bytes.Length);
			}
			return Convert.ToBase64String(output.ToArray());
		}
	}

	public static string Decompress(string compressed)
	{
		using (GZipStream zip = new GZipStream(new MemoryStream(Convert.FromBase64String(compressed)), CompressionMode.Decompress))
		using (StreamReader reader = new StreamReader(zip, Encoding.UTF8))
		{
			return reader.ReadToEnd();
		}
	}
}
