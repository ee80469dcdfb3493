using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Browser;
using System.Net;
using System.IO;
using System.Xml.Serialization;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;

using System.Text;

// External authenticator import
using ni.auth.client;

using NationalInstruments.WSN;
using NationalInstruments.WSN.Exceptions;
using NationalInstruments.WSN.Models;
using NationalInstruments.WSN.ViewModels;

namespace NationalInstruments.WSN
{
    /// <summary>
	/// Contains the string resources 
	/// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    public class StringLibrary 
    {
		/// <summary>
		/// Created lazily on first use by the ResourceManager getter.
		/// </summary>
		private static global::System.Resources.ResourceManager resourceMan;

		/// <summary>
		/// While null, lookups pass a null culture, and ResourceManager then uses the current
		/// thread's UI culture.
		/// </summary>
		private static global::System.Globalization.CultureInfo resourceCulture;
		
		internal StringLibrary() {
		}
		
        /// <summary>
        /// Returns the cached ResourceManager instance used by this class.
        /// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public static global::System.Resources.ResourceManager ResourceManager {
			get {
				// Creation is not locked. Two threads may both create a manager, but both load the
				// same resources and the last assignment wins.
				if (object.ReferenceEquals(resourceMan, null)) {
					// The base name must match the embedded resource's namespace and file name. If
					// it does not, every lookup throws MissingManifestResourceException.
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("NationalInstruments.WSN.StringLibrary", typeof(StringLibrary).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}
		
        /// <summary>
        /// Overrides the current thread's CurrentUICulture property for all
        /// resource lookups using this strongly typed resource class.
        /// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public static global::System.Globalization.CultureInfo Culture {
			get {
				return resourceCulture;
			}
			set {
				// Setting this affects every property below, because each lookup passes this
				// culture. Null restores the thread's UI culture.
				resourceCulture = value;
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Add Node.
        /// </summary>
		public static string AddNodeButtonText {
			get {
				// GetString returns null when the key is missing for both the requested culture
				// and the neutral resources.
				return ResourceManager.GetString("AddNodeButtonText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Add Node to Network.
        /// </summary>
		public static string AddNodeDialogTitle {
			get {
				return ResourceManager.GetString("AddNodeDialogTitle", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Attempted to add null objects to a collection..
        /// </summary>
		public static string AttemptToAddNullObjectToCollectionExceptionText {
			get {
				return ResourceManager.GetString("AttemptToAddNullObjectToCollectionExceptionText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Attempted to construct data object with null model..
        /// </summary>
		public static string AttemptToConstructObjectWithNullModelExceptionText {
			get {
				return ResourceManager.GetString("AttemptToConstructObjectWithNullModelExceptionText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Attempted to remove null from collection..
        /// </summary>
		public static string AttemptToRemoveNullObjectFromCollectionExceptionText {
			get {
				return ResourceManager.GetString("AttemptToRemoveNullObjectFromCollectionExceptionText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Battery Critical..
        /// </summary>
		public static string BatteryEnumCriticallyLowText {
			get {
				return ResourceManager.GetString("BatteryEnumCriticallyLowText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Battery Low..
        /// </summary>
		public static string BatteryEnumLowText {
			get {
				return ResourceManager.GetString("BatteryEnumLowText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to No Battery..
        /// </summary>
		public static string BatteryEnumNoBatteryText {
			get {
				return ResourceManager.GetString("BatteryEnumNoBatteryText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to OK.
        /// </summary>
		public static string BatteryEnumOKText {
			get {
				return ResourceManager.GetString("BatteryEnumOKText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Power.
        /// </summary>
		public static string BatteryStateColumnText {
			get {
				return ResourceManager.GetString("BatteryStateColumnText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Battery (V).
        /// </summary>
		public static string BatteryVoltsText {
			get {
				return ResourceManager.GetString("BatteryVoltsText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Cancel.
        /// </summary>
		public static string CancelButtonText {
			get {
				return ResourceManager.GetString("CancelButtonText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Cancel.
        /// </summary>
		public static string CancelUpdateFirmwareButtonText {
			get {
				return ResourceManager.GetString("CancelUpdateFirmwareButtonText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Node type &quot;{0}&quot; does not exist in list of valid nodes..
        /// </summary>
		public static string CantFindValidNodeTypeErrorText {
			get {
				// The text contains a {0} placeholder, so it must be passed through string.Format
				// with the node name.
				return ResourceManager.GetString("CantFindValidNodeTypeErrorText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Change Mode.
        /// </summary>
		public static string ChangeNetworkModeButtonText {
			get {
				return ResourceManager.GetString("ChangeNetworkModeButtonText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Channel.
        /// </summary>
		public static string ChannelText {
			get {
				return ResourceManager.GetString("ChannelText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to The network has changed since your last refresh. Would you like to refresh network information?.
        /// </summary>
		public static string ConfigurationIdOutOfDateText {
			get {
				return ResourceManager.GetString("ConfigurationIdOutOfDateText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to The network has changed since your last refresh. Would you like to refresh network information?.
        /// </summary>
		public static string ConfigurationIdOutOfDateTitleText {
			get {
				return ResourceManager.GetString("ConfigurationIdOutOfDateTitleText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Configure Node.
        /// </summary>
		public static string ConfigureNodeButtonText {
			get {
				return ResourceManager.GetString("ConfigureNodeButtonText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to No node information available..
        /// </summary>
		public static string DefaultNodeInfoText {
			get {
				return ResourceManager.GetString("DefaultNodeInfoText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to 00A00F.
        /// </summary>
		public static string DefaultNodeSerialNumber {
			get {
				return ResourceManager.GetString("DefaultNodeSerialNumber", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Duplicate ID.
        /// </summary>
		public static string DuplicateIDErrorText {
			get {
				return ResourceManager.GetString("DuplicateIDErrorText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Serial number already exists in network..
        /// </summary>
		public static string DuplicateSerialNumberErrorText {
			get {
				return ResourceManager.GetString("DuplicateSerialNumberErrorText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to End Node.
        /// </summary>
		public static string EndNodeNetworkModeText {
			get {
				return ResourceManager.GetString("EndNodeNetworkModeText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to An error occurred while exporting network to file..
        /// </summary>
		public static string ErrorDuringExportText {
			get {
				return ResourceManager.GetString("ErrorDuringExportText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Error parsing import file..
        /// </summary>
		public static string ErrorParsingImportFileText {
			get {
				return ResourceManager.GetString("ErrorParsingImportFileText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to An error occurred while writing to the export file..
        /// </summary>
		public static string ErrorWritingExportFileText {
			get {
				return ResourceManager.GetString("ErrorWritingExportFileText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Excellent.
        /// </summary>
		public static string ExcellentSignalText {
			get {
				return ResourceManager.GetString("ExcellentSignalText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Export....
        /// </summary>
		public static string ExportButtonText {
			get {
				return ResourceManager.GetString("ExportButtonText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Export network info to file.
        /// </summary>
		public static string ExportButtonToolTip {
			get {
				return ResourceManager.GetString("ExportButtonToolTip", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to External..
        /// </summary>
		public static string ExternallyPoweredText {
			get {
				return ResourceManager.GetString("ExternallyPoweredText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Fair.
        /// </summary>
		public static string FairSignalText {
			get {
				return ResourceManager.GetString("FairSignalText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Node update complete.
        /// </summary>
		public static string FirmwareUpdateCompleteText {
			get {
				return ResourceManager.GetString("FirmwareUpdateCompleteText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Node update failed..
        /// </summary>
		public static string FirmwareUpdateErrorText {
			get {
				return ResourceManager.GetString("FirmwareUpdateErrorText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Node update in progress....
        /// </summary>
		public static string FirmwareUpdateInProgress {
			get {
				return ResourceManager.GetString("FirmwareUpdateInProgress", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Firmware.
        /// </summary>
		public static string FirmwareVersionColumnText {
			get {
				return ResourceManager.GetString("FirmwareVersionColumnText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Good.
        /// </summary>
		public static string GoodSignalText {
			get {
				return ResourceManager.GetString("GoodSignalText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Node ID.
        /// </summary>
		public static string IDColumnText {
			get {
				return ResourceManager.GetString("IDColumnText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Enter a hex Node ID (Example: 0xA1):.
        /// </summary>
		public static string IDDialogText {
			get {
				return ResourceManager.GetString("IDDialogText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Import....
        /// </summary>
		public static string ImportButtonText {
			get {
				return ResourceManager.GetString("ImportButtonText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Import a network from file.
        /// </summary>
		public static string ImportButtonToolTip {
			get {
				return ResourceManager.GetString("ImportButtonToolTip", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Importing a network will overwrite your current network settings. Would you like to continue?.
        /// </summary>
		public static string ImportWarningMessageText {
			get {
				return ResourceManager.GetString("ImportWarningMessageText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to WSN Gateway not detected. Check the following:
        /// 
        /// - Ensure that the Gateway is attached to the computer.
        /// - All drivers are installed.
        /// </summary>
		public static string InitErrorMessageText {
			get {
				return ResourceManager.GetString("InitErrorMessageText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Invalid firmware update state. State must be FirmwareUpdateState.Updating.
        /// </summary>
		public static string InvalidFirmwareUpdateStateText {
			get {
				return ResourceManager.GetString("InvalidFirmwareUpdateStateText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to The Node ID must have bounds of 0x0001 and 0xFFFE..
        /// </summary>
		public static string InvalidIDMessageText {
			get {
				// The bounds given in this text are not enforced in this file. Any check on node
				// IDs has to keep them in step with this message.
				return ResourceManager.GetString("InvalidIDMessageText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Enter a valid serial number (with a length of 8) without spaces:.
        /// </summary>
		public static string InvalidSerialNumberText {
			get {
				return ResourceManager.GetString("InvalidSerialNumberText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Last Packet Received.
        /// </summary>
		public static string LastPacketTimestampColumnText {
			get {
				return ResourceManager.GetString("LastPacketTimestampColumnText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Maximum number of nodes already added..
        /// </summary>
		public static string MaximumNodesErrorText {
			get {
				return ResourceManager.GetString("MaximumNodesErrorText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Mesh Router.
        /// </summary>
		public static string MeshRouterNetworkModeText {
			get {
				return ResourceManager.GetString("MeshRouterNetworkModeText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Mode.
        /// </summary>
		public static string NetworkModeColumnText {
			get {
				return ResourceManager.GetString("NetworkModeColumnText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Type.
        /// </summary>
		public static string NodeTypeColumnText {
			get {
				return ResourceManager.GetString("NodeTypeColumnText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Select node type:.
        /// </summary>
		public static string NodeTypeDialogText {
			get {
				return ResourceManager.GetString("NodeTypeDialogText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to None.
        /// </summary>
		public static string NoSignalText {
			get {
				return ResourceManager.GetString("NoSignalText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Pending Update.
        /// </summary>
		public static string PendingFirmwareUpdateText {
			get {
				return ResourceManager.GetString("PendingFirmwareUpdateText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Poor.
        /// </summary>
		public static string PoorSignalText {
			get {
				return ResourceManager.GetString("PoorSignalText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Battery: {0} V. {1}.
        /// </summary>
		public static string PowerToolTipBattery {
			get {
				return ResourceManager.GetString("PowerToolTipBattery", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Battery and External: {0} V. {1}.
        /// </summary>
		public static string PowerToolTipExternalAndBattery {
			get {
				return ResourceManager.GetString("PowerToolTipExternalAndBattery", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Tried to access network information while not fully initialized..
        /// </summary>
		public static string PreconditionsNotMetExceptionText {
			get {
				return ResourceManager.GetString("PreconditionsNotMetExceptionText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Refresh.
        /// </summary>
		public static string RefreshButtonText {
			get {
				return ResourceManager.GetString("RefreshButtonText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Refresh network configuration information and connection status.
        /// </summary>
		public static string RefreshButtonToolTip {
			get {
				return ResourceManager.GetString("RefreshButtonToolTip", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Refreshing network.
        /// </summary>
		public static string RefreshWaitDialogTitle {
			get {
				return ResourceManager.GetString("RefreshWaitDialogTitle", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Remove Node.
        /// </summary>
		public static string RemoveNodeButtonText {
			get {
				return ResourceManager.GetString("RemoveNodeButtonText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Undo.
        /// </summary>
		public static string RevertButtonText {
			get {
				return ResourceManager.GetString("RevertButtonText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Discard pending changes..
        /// </summary>
		public static string RevertButtonToolTip {
			get {
				return ResourceManager.GetString("RevertButtonToolTip", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Are you sure you want to delete all unsaved changes?.
        /// </summary>
		public static string RevertWarningDialogMessageText {
			get {
				return ResourceManager.GetString("RevertWarningDialogMessageText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Confirm.
        /// </summary>
		public static string RevertWarningDialogTitleText {
			get {
				return ResourceManager.GetString("RevertWarningDialogTitleText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Save.
        /// </summary>
		public static string SaveButtonText {
			get {
				return ResourceManager.GetString("SaveButtonText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Saving changes may cause a temporary disconnect from nodes in the WSN network. Would you like to continue?.
        /// </summary>
		public static string SaveWarningText {
			get {
				return ResourceManager.GetString("SaveWarningText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Change Network Mode.
        /// </summary>
		public static string SelectNetworkModeDialogTitle {
			get {
				return ResourceManager.GetString("SelectNetworkModeDialogTitle", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Serial Number.
        /// </summary>
		public static string SerialNumberColumnText {
			get {
				return ResourceManager.GetString("SerialNumberColumnText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Enter the node&apos;s 8 digit serial number (Example: &quot;12345678&quot;):.
        /// </summary>
		public static string SerialNumberDialogText {
			get {
				return ResourceManager.GetString("SerialNumberDialogText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Signal Strength.
        /// </summary>
		public static string SignalStrengthColumnText {
			get {
				return ResourceManager.GetString("SignalStrengthColumnText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Signal Strength.
        /// </summary>
		public static string SignalStrengthToolTip {
			get {
				return ResourceManager.GetString("SignalStrengthToolTip", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Unknown Type.
        /// </summary>
		public static string UnknownNodeTypeText {
			get {
				return ResourceManager.GetString("UnknownNodeTypeText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Update Firmware....
        /// </summary>
		public static string UpdateFirmwareButtonText {
			get {
				return ResourceManager.GetString("UpdateFirmwareButtonText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Waiting for response from gateway to begin firmware update....
        /// </summary>
		public static string UploadingFirmwareFileText {
			get {
				return ResourceManager.GetString("UploadingFirmwareFileText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to Requested Zigbee Channel is Invalid.
        /// </summary>
		public static string ValidZigbeeChannelMessageText {
			get {
				return ResourceManager.GetString("ValidZigbeeChannelMessageText", resourceCulture);
			}
		}
		
        /// <summary>
        /// Looks up a localized string similar to WSN API has not been deployed..
        /// </summary>
		public static string VIDeployedToolTip {
			get {
				return ResourceManager.GetString("VIDeployedToolTip", resourceCulture);
			}
		}
    }

}

namespace NationalInstruments.WSN.ViewModels
{
    /// <summary>
    /// Used to stroe a list identifying what a category index is and what its nodetype, and name are to aid in display or mapping
    /// at a later time.
    /// </summary>
    [CLSCompliant(false)]
    public class ValidNodeTypesViewModel
    {
        /// <summary>
        /// Node Type
        /// </summary>
        public ushort NodeType                       { get; private set; }
        /// <summary>
        /// Node Name
        /// </summary>
        public string NodeName                       { get; private set; }
        /// <summary>
        /// Combo box index
        /// </summary>
        public int CBIndex { get; set; }

        /// <summary>
        /// List that contains the valid node type collection of information. This is only to be updated by the 
        /// InitializeValidNodeTypes call ot keep the values persistently constant across the different classes.
        /// </summary>
        static ObservableCollection<ValidNodeTypesViewModel> ValidNodeTypeList;

        /// <summary>
        /// Loads the valid node types from the gateway web service and then refreshes the gateway
        /// configuration. It returns before the response arrives, and all of the work happens in
        /// the response callback.
        /// </summary>
        public static void InitializeValidNodeTypes(WSNControl mainControl)
        {
            NIAuthenticator authenticator = NIAuthenticator.Instance;
            // The cached list is dropped before the request is sent. Until the callback rebuilds
            // it, GetValidNodeTypes() throws, FindNodeTypeIndex returns -1, FindNodeName returns
            // the unknown-type text and FindNodeType throws.
            ClearAll();
            // The address is built from the scheme, the server IP, the service name and the method
            // name, separated by "/". The request comes from the authenticator rather than
            // WebRequest.Create so that it goes through NIAuthenticator.
            var nodeTypeRequest = authenticator.CreateWebRequest(new Uri(App.HttpScheme + App.ServerIP + "/" +
                                                                    Constants.WebServices.WSNServiceName + "/" + 
                                                                    Constants.WebServices.ValidNodeTypesMethodName));
            // This callback runs when the response completes, which may be on a thread other than
            // the one that called InitializeValidNodeTypes.
            nodeTypeRequest.BeginGetResponse((IAsyncResult asyncResult) =>
            {
                WebResponse response = null;
                Stream responseStream = null;
                TextReader reader = null;
                try
                {
                    // EndGetResponse raises any error from the request itself, such as a failed
                    // connection or an error status, here inside the try.
                    response = nodeTypeRequest.EndGetResponse(asyncResult);
                    responseStream = response.GetResponseStream();

                    XmlSerializer deserializer = new XmlSerializer(typeof(ValidNodeTypes));
                    reader = new StreamReader(responseStream);
                    // If the XML root does not match ValidNodeTypes, the "as" cast yields null.
                    // Passing null on to GetValidNodeTypes then fails when it reads the node
                    // types.
                    var list = deserializer.Deserialize(reader) as ValidNodeTypes;

                    // The list has just been cleared, so this call builds it from the response.
                    // The return value is not needed because the list is cached in the static
                    // field.
                    GetValidNodeTypes(list);
                    // This must come after the list is built, so that the gateway refresh can
                    // resolve node types to names and combo box indexes.
                    mainControl.RefreshGatewayConfig();
                }
                catch (Exception)
                {
                    // The exception is rethrown unchanged, and the finally block still closes the
                    // streams first.
                    throw;
                }
                finally
                {
                    // Resources are closed from the innermost to the outermost: reader, then
                    // stream, then response. Each check covers a failure that happened before that
                    // object was created.
                    if (reader != null) { reader.Close(); }
                    if (responseStream != null) { responseStream.Close(); }
                    if (response != null) { response.Close(); }
                }
            }, nodeTypeRequest);
            
        }

        /// <summary>
        /// Gets valid node types in the form of a static return type.
        /// </summary>
        /// <param name="model">A valid node type model.</param>
        [CLSCompliant(false)]
        public static ObservableCollection<ValidNodeTypesViewModel> GetValidNodeTypes(ValidNodeTypes model)
        {
            // Only the first call after ClearAll builds the list. Later calls return the cached
            // list and ignore the model they are given, so new data only takes effect after
            // ClearAll.
            if (ValidNodeTypeList == null)
            {
                lock (SyncObj)
                {
                    // The check is repeated inside the lock so that two threads that both saw null
                    // cannot both build the list.
                    if (ValidNodeTypeList == null)
                    {
                        ValidNodeTypeList = new ObservableCollection<ValidNodeTypesViewModel>();
                        // When the list has to be built, the model must not be null.
                        foreach (ValidNodeTypesNode item in model.NodeTypes)
                        {
                            // CBIndex is read before the Add, so it equals the item's position in
                            // the list. The first item gets 0, the second 1, and so on, which
                            // matches the combo box order.
                            ValidNodeTypeList.Add(new ValidNodeTypesViewModel(item) { CBIndex = ValidNodeTypeList.Count });
                        }
                    }
                }
            }
            return ValidNodeTypeList;
        }

        /// <summary>
        /// Gets valid node types in the form of a static return type.
        /// </summary>
        public static ObservableCollection<ValidNodeTypesViewModel> GetValidNodeTypes()
        {
            lock(SyncObj)
            {
                if (ValidNodeTypeList != null)
                {
                    return ValidNodeTypeList;
                }
            }
            throw new InvalidOperationException(StringLibrary.PreconditionsNotMetExceptionText);
        }

        /// <summary>
        /// Gets the node information associativity
        /// </summary>
        /// <param name="nodeType">Unique node type</param>
        public static int FindNodeTypeIndex(ushort nodeType)
        {
            lock(SyncObj)
            {
                if (ValidNodeTypeList != null)
                {
                    for (int i = 0; i < ValidNodeTypeList.Count; i++)
                    {
                        if (ValidNodeTypeList[i].NodeType == nodeType)
                        {
                            return i;
                        }
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the name of the first entry with a matching node type. When there is no match or
        /// no list, it returns the localized unknown-type text instead of throwing.
        /// </summary>
        public static string FindNodeName(ushort nodeType)
        {
            lock(SyncObj)
            {
                if (ValidNodeTypeList != null)
                {
                    foreach (var item in ValidNodeTypeList)
                    {
                        if (item.NodeType == nodeType)
                        {
                            return item.NodeName;
                        }
                    }
                }
            }
            // The format has no arguments, so this returns the resource text for the current
            // culture as it is.
            return string.Format(CultureInfo.CurrentCulture, StringLibrary.UnknownNodeTypeText);
        }

        /// <summary>
        /// Reverse lookup from name to node type. The name must match exactly, with case and
        /// spacing significant.
        /// </summary>
        public static ushort FindNodeType(string nodeName)
        {
            lock (SyncObj)
            {
                if (ValidNodeTypeList != null)
                {
                    foreach (var item in ValidNodeTypeList)
                    {
                        if (item.NodeName == nodeName)
                        {
                            return item.NodeType;
                        }
                    }
                }
            }
            // Unlike FindNodeName, a miss here throws. The message includes the requested name.
            throw new InvalidNameException(String.Format(CultureInfo.CurrentCulture, StringLibrary.CantFindValidNodeTypeErrorText, nodeName));
        }

        /// <summary>
        /// Empties and drops the cached list so that the next GetValidNodeTypes(model) rebuilds it.
        /// </summary>
        public static void ClearAll()
        {
            lock(SyncObj)
            {
                if(ValidNodeTypeList != null)
                {
                    // The collection is cleared before the reference is dropped. Controls still
                    // bound to this collection instance then receive a change notification and
                    // show an empty list, rather than keeping the stale entries.
                    ValidNodeTypeList.Clear();
                    ValidNodeTypeList = null;
                }
            }
        }

        /// <summary>
        /// Creates a view model from a model.
        /// </summary>
        /// <param name="node">Model/XML valid node type GW API has.</param>
        public ValidNodeTypesViewModel(ValidNodeTypesNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException(StringLibrary.AttemptToConstructObjectWithNullModelExceptionText);
            }
            // ModuleCode is read as hexadecimal digits without a "0x" prefix, so "1A" becomes 26
            // and "FFFF" becomes 65535. Non-hex text throws FormatException and values above FFFF
            // throw OverflowException.
            NodeType = ushort.Parse(node.ModuleCode, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            NodeName = node.Name;
        }

        /// <summary>
        /// This one lock object guards every read and write of ValidNodeTypeList.
        /// </summary>
        private static object SyncObj = new object();
    }

    /// <summary>
    /// Used for the binding source of the combobox. It is its own source to allow access to a static variable.
    /// </summary>
    [CLSCompliant(false)]
    public class ValidNodesBinding
    {
        /// <summary>
        /// Collection Bound to combo box.
        /// </summary>
        public ObservableCollection<ValidNodeTypesViewModel> ValidNodeTypes
        {
            get
            {
                // This throws until InitializeValidNodeTypes has finished loading, so the binding
                // must not be evaluated before then.
                return ValidNodeTypesViewModel.GetValidNodeTypes();
            }
        }
    }
    
    /// <summary>
    /// Represents the data needed to feed the gateway information
    /// </summary>
    [CLSCompliant(false)]
    public class GatewayViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// CanSave and CanRevert are derived from these flags. The setters below recompute them
        /// whenever an input changes.
        /// </summary>
        private bool _validChangesPending;
        private bool _networkModeChangesPending;
        private bool _firmwareUpdateInProgress;
        private bool _isEditing;
        private bool _canSave;
        private bool _canRevert;
        
        /// <summary>
        /// Gets or sets a value that flags true if there are changes
        /// </summary>
        public bool ValidChangesPending
        {
            get 
            {
                return _validChangesPending;
            }
            set
            {
                _validChangesPending = value;
                // Saving is allowed only when something is pending and no edit is in progress. For
                // example, a pending channel change while IsEditing is true gives CanSave false
                // and CanRevert true.
                CanSave = !_isEditing && (_validChangesPending || _networkModeChangesPending);
                // Reverting does not depend on editing. It is allowed whenever either kind of
                // change is pending.
                CanRevert = _validChangesPending || _networkModeChangesPending;
                // The derived flags raise their own notifications before this one. A handler for
                // ValidChangesPending therefore already sees the updated CanSave and CanRevert.
                OnPropertyChanged("ValidChangesPending");
            }
        }

        /// <summary>
        /// Gets or sets a value that flags indicating whether or not the network config on the gateway is able to be changed.
        /// </summary>
        public bool NetworkModeChangesPending
        {
            get
            {
                return _networkModeChangesPending;
            }
            set
            {
                _networkModeChangesPending = value;
                // The same rule is used in the ValidChangesPending setter. Both setters must
                // compute it the same way, or the result would depend on which flag was set last.
                CanSave = !_isEditing && (_validChangesPending || _networkModeChangesPending);
                CanRevert = _validChangesPending || _networkModeChangesPending;
                OnPropertyChanged("NetworkModeChangesPending");
            }
        }
        
        /// <summary>
        /// Gets or sets value that disables editing of gateway properties.
        /// </summary>
        public bool FirmwareUpdateInProgress
        {
            get 
            {
                return _firmwareUpdateInProgress;
            }
            set
            {
                // This setter does not change CanSave or CanRevert.
                _firmwareUpdateInProgress = value;
                OnPropertyChanged("FirmwareUpdateInProgress");
            }
        }

        /// <summary>
        /// Gets or sets a value that flags indicating whether or not the WSNControl is in read-only mode.
        /// </summary>
        public bool IsEditing
        {
            get
            {
                return _isEditing;
            }
            set
            {
                _isEditing = value;
                // Only CanSave depends on editing, so CanRevert is left unchanged here.
                CanSave = !_isEditing && (_validChangesPending || _networkModeChangesPending);
                OnPropertyChanged("IsEditing");
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether or not the save button is enabled
        /// </summary>
        public bool CanSave
        {
            get
            {
                return _canSave;
            }
            set
            {
                _canSave = value;
                OnPropertyChanged("CanSave");
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether or not the revert button is enabled
        /// </summary>
        public bool CanRevert
        {
            get
            {
                return _canRevert;
            }
            set
            {
                _canRevert = value;
                OnPropertyChanged("CanRevert");
            }
        }

        /// <summary>
        /// Gets or sets the zigbee channel representing what channel the gateway is communicating on
        /// </summary>
        public byte ZigbeeChannel
        {
            get
            {
                return _zigbeeChannel;
            }
            set
            {
                // Assigning the current value does nothing. It is not range-checked, does not mark
                // changes as pending, and raises no notification.
                if (value != _zigbeeChannel)
                {
                    // A new channel must lie between StartingChannel and EndingChannel inclusive.
                    // Out-of-range values throw, and the stored channel and pending flags stay as
                    // they were.
                    if (value < ZigbeeChannelsCollection.StartingChannel || value > ZigbeeChannelsCollection.EndingChannel)
                    {
                        throw new ZigbeeChannelOutOfRangeException(StringLibrary.ValidZigbeeChannelMessageText);
                    }
                    _zigbeeChannel = value;
                    // Setting this through the property recomputes CanSave and CanRevert before
                    // ZigbeeChannel itself is notified.
                    ValidChangesPending = true;
                    OnPropertyChanged("ZigbeeChannel");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates the configuration ID that the network on the gateway is currently running
        /// </summary>
        public uint ConfigId { get; set; }

        /// <summary>
        /// Creates and initializes a gateway view model
        /// </summary>
        /// <param name="model">Gateway configuration model.</param>
        public GatewayViewModel(GatewayConfig model)
        {
            if (model == null)
            {
                throw new ArgumentNullException(StringLibrary.AttemptToConstructObjectWithNullModelExceptionText);
            }
            // The field is set directly, bypassing the setter. This means the model's channel is
            // neither range-checked nor counted as a pending change, and no notification is
            // raised.
            _zigbeeChannel = model.ZigbeeChannel;
            ConfigId = model.ConfigurationId;
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Property changed event. This is raised when any public property has been updated.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// This is used to raise the PropertyChanged Event.
        /// </summary>
        /// <param name="prop">string representation of the public member raising the event.</param>
        protected virtual void OnPropertyChanged(string prop)
        {
            // With no subscribers the event is null, so it is raised only when a handler is
            // attached.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }
        }
        private byte _zigbeeChannel;
        #endregion
    }
}
