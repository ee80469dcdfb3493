namespace NationalInstruments.WSN.Contracts
{
    using System.Collections.Generic;
    using System.IO;
    using System.Text;

    /// <summary>
    /// Writes a dictionary as a multipart/form-data body: one part per entry, named by its key.
    /// A FileInfo entry becomes a file part with the file's name and bytes; any other entry is
    /// written as text. The body ends with the closing delimiter.
    /// </summary>
    public class DataContractMultiPartSerializer
    {
        private string boundary;

        public DataContractMultiPartSerializer(string boundary)
        {
            this.boundary = boundary;
        }

        public void WriteObject(Stream stream, object graph)
        {
            foreach (KeyValuePair<string, object> entry in (IDictionary<string, object>)graph)
            {
                FileInfo file = entry.Value as FileInfo;
                if (file != null)
                {
                    WriteText(stream, "--" + this.boundary + "\r\nContent-Disposition: form-data; name=\"" + entry.Key + "\"; filename=\"" + file.Name + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
                    using (Stream fileStream = file.OpenRead())
                    {
                        byte[] buffer = new byte[2048];
                        int bytesRead;
                        while ((bytesRead = fileStream.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            stream.Write(buffer, 0, bytesRead);
                        }
                    }
                    WriteText(stream, "\r\n");
                }
                else
                {
                    WriteText(stream, "--" + this.boundary + "\r\nContent-Disposition: form-data; name=\"" + entry.Key + "\"\r\n\r\n" + entry.Value + "\r\n");
                }
            }
            WriteText(stream, "--" + this.boundary + "--\r\n");
        }

        private static void WriteText(Stream stream, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
