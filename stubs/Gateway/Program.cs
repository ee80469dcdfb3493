// Stand-in for the gateway's web server and its node web service, which can't be had here. It
// serves the host page and ClientBin/WSN.xap (from the XapFolder setting), and answers the
// ws-node-service methods from a network kept in memory, seeded from GatewayConfig.xml and
// ValidNodeTypes.xml beside it. A post that changes the network must carry the current
// configuration ID and is answered with the next one; a refused request gets a non-200 status
// and a Reason-Phrase header.
using System.Text;
using System.Xml.Serialization;
using NationalInstruments.WSN.Models;

var builder = WebApplication.CreateBuilder(args);
var app = builder.Build();
string root = app.Environment.ContentRootPath;
var network = new Network(Load<GatewayConfig>(File.ReadAllText(Path.Combine(root, "GatewayConfig.xml"))),
                          Load<ValidNodeTypes>(File.ReadAllText(Path.Combine(root, "ValidNodeTypes.xml"))));
string xap = Path.GetFullPath(Path.Combine(root, app.Configuration["XapFolder"], "WSN.xap"));

app.UseDefaultFiles();
app.UseStaticFiles();
app.MapGet("/ClientBin/WSN.xap", () => File.Exists(xap) ? Results.File(xap, "application/x-silverlight-app") : Results.NotFound());

var service = app.MapGroup("/ws-node-service");
service.MapGet("/ValidNodeTypes", () => network.Read(config => { network.NodeTypes.ConfigurationId = config.ConfigurationId; return Xml(network.NodeTypes); }));
service.MapGet("/GatewayConfig", () => network.Read(config => Xml(config)));
service.MapGet("/CurrentConfigurationId", () => ConfigurationId(network.Read(config => config.ConfigurationId)));
service.MapGet("/MaxWSNConfiguration", () => Xml(network.Read(config => (object)new Gateway
{
    Node = config.Nodes.Select(node => new GatewayNode { ModuleCode = node.ModuleCode, SN = node.SerialNumber, ID = (ushort)node.ID, IDSpecified = true }).ToArray()
})));

service.MapPost("/GatewayConfig", (HttpRequest request, HttpResponse response) => Answer(response, async () =>
{
    GatewayConfig posted = Load<GatewayConfig>(await new StreamReader(request.Body).ReadToEndAsync());
    GatewayConfigNode[] nodes = posted.Nodes ?? new GatewayConfigNode[0];
    foreach (GatewayConfigNode node in nodes)
    {
        if (!network.IsValidNodeType(node.ModuleCode))
        {
            throw new Refused(400, "Node " + node.SerialNumber + " has an unknown node type " + node.ModuleCode + ".");
        }
    }
    return network.Change(posted.ConfigurationId, config =>
    {
        // Nodes that stay keep their status; new ones start unheard.
        config.Nodes = nodes.Select(node =>
        {
            GatewayConfigNode kept = config.Nodes.FirstOrDefault(old => old.SerialNumber == node.SerialNumber) ?? new GatewayConfigNode();
            kept.SerialNumber = node.SerialNumber;
            kept.ID = node.ID;
            kept.ModuleCode = node.ModuleCode;
            return kept;
        }).ToArray();
        config.ZigbeeChannel = posted.ZigbeeChannel;
    });
}));

service.MapPost("/NodeNetworkMode", (HttpRequest request, HttpResponse response) => Answer(response, async () =>
{
    NodeNetworkMode posted = Load<NodeNetworkMode>(await new StreamReader(request.Body).ReadToEndAsync());
    return network.Change(posted.ConfigurationId, config =>
    {
        foreach (GatewayConfigNode node in network.Find(posted.Nodes.Select(node => node.SerialNumber)))
        {
            node.NetworkMode = (short)posted.NetworkMode;
        }
    });
}));

service.MapPost("/NodeFirmwareUpdate", (HttpRequest request, HttpResponse response) => Answer(response, async () =>
{
    IFormCollection form = await request.ReadFormAsync();
    NodeFirmwareUpdate posted = Load<NodeFirmwareUpdate>(form["nodes"].ToString());
    IFormFile image = form.Files["firmware-image"];
    if (image == null)
    {
        throw new Refused(400, "The firmware-image part is missing.");
    }
    return network.Change(posted.ConfigurationId, config =>
    {
        foreach (GatewayConfigNode node in network.Find(posted.Nodes.Select(node => node.SerialNumber)))
        {
            node.FirmwareUpdateState = 1;
            node.FirmwareUpdatePercentComplete = 0;
            node.NextFirmwareVersion = Path.GetFileNameWithoutExtension(image.FileName);
        }
    });
}));

service.MapPost("/CancelNodeFirmwareUpdate", (HttpRequest request, HttpResponse response) => Answer(response, async () =>
{
    CancelNodeFirmwareUpdate posted = Load<CancelNodeFirmwareUpdate>(await new StreamReader(request.Body).ReadToEndAsync());
    return network.Change(posted.ConfigurationId, config =>
    {
        foreach (GatewayConfigNode node in network.Find(posted.Nodes.Select(node => node.SerialNumber)))
        {
            node.FirmwareUpdateState = 0;
            node.FirmwareUpdatePercentComplete = 0;
            node.NextFirmwareVersion = string.Empty;
        }
    });
}));

app.Run();

static T Load<T>(string xml)
{
    return (T)new XmlSerializer(typeof(T)).Deserialize(new StringReader(xml));
}

static IResult Xml(object model)
{
    var stream = new MemoryStream();
    var namespaces = new XmlSerializerNamespaces();
    namespaces.Add(string.Empty, string.Empty);
    new XmlSerializer(model.GetType()).Serialize(stream, model, namespaces);
    return Results.Bytes(stream.ToArray(), "text/xml; charset=utf-8");
}

static IResult ConfigurationId(uint id)
{
    return Results.Text("<ConfigurationId>" + id + "</ConfigurationId>", "text/xml", Encoding.UTF8);
}

static async Task<IResult> Answer(HttpResponse response, Func<Task<uint>> change)
{
    try
    {
        return ConfigurationId(await change());
    }
    catch (Refused refused)
    {
        response.Headers["Reason-Phrase"] = refused.Message;
        return Results.Text(refused.Message, statusCode: refused.Status);
    }
    catch (Exception e) when (e is InvalidOperationException || e is InvalidDataException || e is IOException)
    {
        // XmlSerializer reports a bad document, and the form reader a bad multipart body, this way.
        response.Headers["Reason-Phrase"] = "The request could not be read.";
        return Results.Text(e.Message, statusCode: 400);
    }
}

/// <summary>
/// The network the stand-in keeps: the gateway config, with its configuration ID, and the valid
/// node types. Every read and change holds its lock.
/// </summary>
class Network
{
    private readonly GatewayConfig config;

    public Network(GatewayConfig config, ValidNodeTypes nodeTypes)
    {
        this.config = config;
        this.config.Nodes = config.Nodes ?? new GatewayConfigNode[0];
        this.NodeTypes = nodeTypes;
    }

    public ValidNodeTypes NodeTypes { get; }

    public T Read<T>(Func<GatewayConfig, T> read)
    {
        lock (this.config)
        {
            return read(this.config);
        }
    }

    public uint Change(uint configurationId, Action<GatewayConfig> change)
    {
        lock (this.config)
        {
            if (configurationId != this.config.ConfigurationId)
            {
                throw new Refused(409, "Configuration ID " + configurationId + " is out of date; the network is at " + this.config.ConfigurationId + ".");
            }
            change(this.config);
            return ++this.config.ConfigurationId;
        }
    }

    /// <summary>
    /// The nodes with the given serial numbers; called inside Change. All are found before any
    /// is changed, so an unknown serial number refuses the whole post.
    /// </summary>
    public GatewayConfigNode[] Find(IEnumerable<string> serialNumbers)
    {
        return serialNumbers.Select(serialNumber => this.config.Nodes.FirstOrDefault(node => node.SerialNumber == serialNumber)
            ?? throw new Refused(400, "No node has the serial number " + serialNumber + ".")).ToArray();
    }

    public bool IsValidNodeType(string moduleCode)
    {
        return ushort.TryParse(moduleCode, System.Globalization.NumberStyles.HexNumber, null, out ushort code)
            && this.NodeTypes.NodeTypes.Any(type => ushort.Parse(type.ModuleCode, System.Globalization.NumberStyles.HexNumber) == code);
    }
}

class Refused : Exception
{
    public Refused(int status, string reason)
        : base(reason)
    {
        this.Status = status;
    }

    public int Status { get; }
}
