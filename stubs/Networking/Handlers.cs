// Stand in for UnityEngine.Networking's upload and download handlers: the bytes a request sends and
// the bytes its answer brought.
using System.Text;

namespace UnityEngine.Networking
{
    public class UploadHandler
    {
        internal byte[] data;
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public class DownloadHandler
    {
        byte[] received;

        internal void Receive(byte[] bytes) => received = bytes;

        public string text => received == null ? "" : Encoding.UTF8.GetString(received);
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }
}
