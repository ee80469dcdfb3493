/*
 * Checks two file formats against the models. An exported Gateway XML document must deserialize
 * back through XmlSerializer. A firmware upload must come out of DataContractMultiPartSerializer
 * as multipart form data, byte for byte.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using NationalInstruments.WSN.Contracts;
using NationalInstruments.WSN.Models;
using Xunit;

public class FileTests
{
    [Fact]
    public void ExportFileIsReadBackByTheImportModel()
    {
        string exported = "<?xml version=\"1.0\" encoding=\"utf-8\"?><!DOCTYPE Gateway SYSTEM \"wsn.dtd\">" +
            "<Gateway PC_Expert_Version=\"1.0\"><Node ModuleCode=\"7A10\" SN=\"01A2B3C4\" ID=\"1\" /><Node ModuleCode=\"7A11\" SN=\"01A2B3C5\" ID=\"12\" /></Gateway>";
        // Read as ImportButtonClick reads it: DTD ignored.
        XmlReader reader = XmlReader.Create(new StringReader(exported), new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore });

        Gateway file = (Gateway)new XmlSerializer(typeof(Gateway)).Deserialize(reader);

        Assert.Equal(2, file.Node.Length);
        Assert.Equal("7A11", file.Node[1].ModuleCode);
        Assert.Equal("01A2B3C5", file.Node[1].SN);
        // The text attribute ID="12" must arrive as the number 12.
        Assert.Equal(12, file.Node[1].ID);
    }

    [Fact]
    public void FirmwarePostIsWrittenAsMultipartFormData()
    {
        string image = Path.Combine(Path.GetTempPath(), "node-2.2.0.pkg");
        File.WriteAllBytes(image, new byte[] { 0x4E, 0x00, 0xFF });
        var parts = new Dictionary<string, object> { { "nodes", "<NodeFirmwareUpdate />" }, { "firmware-image", new FileInfo(image) } };
        var body = new MemoryStream();

        // Each delimiter is two dashes plus the boundary, so this five-dash boundary appears with
        // seven dashes, and the closing delimiter adds two more after it.
        new DataContractMultiPartSerializer("-----boundary42").WriteObject(body, parts);

        string head = "-------boundary42\r\nContent-Disposition: form-data; name=\"nodes\"\r\n\r\n<NodeFirmwareUpdate />\r\n" +
            "-------boundary42\r\nContent-Disposition: form-data; name=\"firmware-image\"; filename=\"node-2.2.0.pkg\"\r\n" +
            "Content-Type: application/octet-stream\r\n\r\n";
        // The file's bytes must follow its part headers unchanged, then CRLF and the closing
        // delimiter.
        byte[] expected = Encoding.UTF8.GetBytes(head).Concat(File.ReadAllBytes(image)).Concat(Encoding.UTF8.GetBytes("\r\n-------boundary42--\r\n")).ToArray();
        Assert.Equal(expected, body.ToArray());
    }
}
