// Stands in for UnityEngine.WWW: a real HTTP GET (System.Net.Http), run to its end when constructed.
// texture is the downloaded PNG's size as a Texture2D (pixels are not kept), null for other data.
using System;
using System.Buffers.Binary;
using System.Net.Http;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        byte[] bytes = new byte[0];

        public WWW(string url)
        {
            try
            {
                using HttpResponseMessage response = UnityWebRequest.Client.GetAsync(url).GetAwaiter().GetResult();
                if (response.IsSuccessStatusCode) bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                else error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public int bytesDownloaded => bytes.Length;

        public string error { get; }

        public Texture2D texture
        {
            get
            {
                bool png = bytes.Length >= 24 && bytes[0] == 0x89 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G';
                return png ? new Texture2D(BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(20))) : null;
            }
        }

        // Drops the downloaded bytes.
        public void Dispose() => bytes = new byte[0];
    }
}
