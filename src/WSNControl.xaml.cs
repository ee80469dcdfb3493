/*
 * Silverlight control that shows a gateway's wireless nodes in a grid and sends edits to a web
 * service on the host the application was loaded from. RefreshGatewayConfig fetches the gateway
 * configuration XML. It rebuilds the shared WSNViewModel node list and a sorted
 * PagedCollectionView, and puts a new GatewayViewModel behind the layout. Saving, importing,
 * network-mode changes and firmware update or cancel each post XML through the authenticator. Each
 * post runs as a chain of BeginGetRequestStream and BeginGetResponse callbacks on background
 * threads, and UI work goes through the Dispatcher. Each successful reply stores a new ConfigId on
 * the gateway view model, and the next post sends that ID. The user's permissions and the current
 * selection decide which toolbar buttons are enabled, through SetToolbarState.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using NationalInstruments.WSN.Constants;
using System.Net;
using System.Linq;
using NationalInstruments.WSN.Models;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Windows.Data;
using NationalInstruments.WSN.Dialogs;
using NationalInstruments.WSN.ViewModels;
using System.Windows.Resources;
using System.ComponentModel;
using System.Collections;
using NationalInstruments.WSN.Converters;
using System.Xml;
using System.IO;
using ni.auth.client;

namespace NationalInstruments.WSN
{
    /// <summary>
    /// Class WSNControl
    /// </summary>
    public partial class WSNControl : UserControl
    {
        /// <summary>
        /// Gateway view model, replaced on every refresh, holding ConfigId, the pending-change
        /// flags, the editing flag and the firmware flag. It stays null until the first
        /// RefreshGatewayConfig reply has been applied on the UI thread, and the click handlers
        /// read it directly.
        /// </summary>
        GatewayViewModel _gatewayVm;
        /// <summary>
        /// Permission names looked for in the authenticator's permission list; HasPermission
        /// compares them ignoring case.
        /// </summary>
        private static string wsnWritePermission = "WSNWrite";
        private static string wsnReadPermission = "WSNRead";

        /// <summary>
        /// Shared authenticator instance; every web request in this control is created through it,
        /// so they all carry its authentication.
        /// </summary>
        NIAuthenticator _authClient = NIAuthenticator.Instance;
        /// <summary>
        /// Set by SetPermissionsState; without write access SetToolbarState disables every edit
        /// button and makes the grid read-only.
        /// </summary>
        bool _wsnWriteAccess;
        /// <summary>
        /// Set alongside the write flag from the same permission list.
        /// </summary>
        bool _wsnReadAcess;
        /// <summary>
        /// Editing state from the grid: whether a cell is being edited, and the header text of its
        /// column, which WirelessNodeGridKeyDown uses to pick the allowed keys.
        /// </summary>
        EditingModeArgs _isEditing = new EditingModeArgs();
        /// <summary>
        /// Keys that move the caret or delete text; both editable columns accept them so the user
        /// can still correct input.
        /// </summary>
        Key[] _navigationKeyCodes = {Key.Tab, Key.Back, Key.Delete, Key.End, Key.Home, Key.Left, Key.Right};
        /// <summary>
        /// Digit keys from both the main row and the numeric keypad, 20 keys in all.
        /// </summary>
        Key[] _numericalKeyCodes = {Key.D0, Key.D1, Key.D2, Key.D3, Key.D4, Key.D5, 
                                    Key.D6, Key.D7, Key.D8, Key.D9, Key.NumPad0, Key.NumPad1, Key.NumPad2, 
                                    Key.NumPad3, Key.NumPad4, Key.NumPad5, Key.NumPad6, Key.NumPad7, Key.NumPad8, Key.NumPad9};
        /// <summary>
        /// Hex letters, added only to the serial number set, so a serial accepts 0-9 and A-F while
        /// an ID accepts digits only.
        /// </summary>
        Key[] _hexKeyCodes = {Key.A, Key.B, Key.C, Key.D, Key.E, Key.F};
        /// <summary>
        /// Built in the constructor: digits followed by navigation keys.
        /// </summary>
        Key[] _keyStrokesAllowedInID;
        /// <summary>
        /// Built in the constructor: digits, navigation keys, then hex letters.
        /// </summary>
        Key[] _keyStrokesAllowedInSerial;
        /// <summary>
        /// Compared as ints with WSNViewModel.FirmwareUpdateState; In_Progress and Error both count
        /// as an update still running.
        /// </summary>
        private enum FirmwareUpdateState { Not_Started = 0, In_Progress = 1, Error = 2, Done = 3};
        /// <summary>
        /// Cast to ushort for the NodeNetworkMode post body and to short when matched against a
        /// node's NetworkMode.
        /// </summary>
        private enum NetworkMode { EndNode = 0, MeshRouter = 1 };

        /// <summary>
        /// Order follows the grid column indices whose headers the constructor sets, 1 for nodeType
        /// through 8 for firmware.
        /// </summary>
        private enum columns { viDeployed, nodeType, serialNumber, id, timestamp, power, signal, networkMode, firmware };

        /// <summary>
        /// Passed as AsyncState through the network-mode callbacks, so each step knows its
        /// WebRequest and which mode it is posting.
        /// </summary>
        private class NodeNetworkModeArgs
        {
            public NetworkMode mode { get; set; }

            public WebRequest request { get; set; }

            public WebResponse response { get; set; }
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="WSNControl"/> class.
        /// </summary>
        public WSNControl()
        {
            //Create the URL for the web service
            InitializeComponent();
            App.ServerIP = new Uri(Application.Current.Host.Source.AbsoluteUri).GetComponents(UriComponents.NormalizedHost, UriFormat.SafeUnescaped);
            App.HttpScheme = new Uri(Application.Current.Host.Source.AbsoluteUri).GetComponents(UriComponents.Scheme, UriFormat.SafeUnescaped) + "://";

            //Set Column Titles
            this._wirelessNodeGrid.Columns[1].Header = StringLibrary.NodeTypeColumnText;
            // Column 0 keeps whatever header it already has. The ID and serial headers must stay
            // these StringLibrary values, because the key filter finds the column being edited by
            // comparing header text.
            this._wirelessNodeGrid.Columns[2].Header = StringLibrary.SerialNumberColumnText;
            this._wirelessNodeGrid.Columns[3].Header = StringLibrary.IDColumnText;
            this._wirelessNodeGrid.Columns[4].Header = StringLibrary.LastPacketTimestampColumnText;
            this._wirelessNodeGrid.Columns[5].Header = StringLibrary.BatteryStateColumnText;
            this._wirelessNodeGrid.Columns[6].Header = StringLibrary.SignalStrengthColumnText;
            this._wirelessNodeGrid.Columns[7].Header = StringLibrary.NetworkModeColumnText;
            this._wirelessNodeGrid.Columns[8].Header = StringLibrary.FirmwareVersionColumnText;

            //Key strokes allowed for editable cells
            this._keyStrokesAllowedInID = new Key[this._numericalKeyCodes.Length + this._navigationKeyCodes.Length];
            // ID key set: 20 digit keys at indices 0-19, then the 7 navigation keys at 20-26.
            this._numericalKeyCodes.CopyTo(this._keyStrokesAllowedInID, 0);
            this._navigationKeyCodes.CopyTo(this._keyStrokesAllowedInID, this._numericalKeyCodes.Length);

            // Serial key set is 33 keys: 20 digits, 7 navigation keys from index 20, and the 6 hex
            // letters from index 27.
            this._keyStrokesAllowedInSerial = new Key[this._numericalKeyCodes.Length + this._navigationKeyCodes.Length + this._hexKeyCodes.Length];
            this._numericalKeyCodes.CopyTo(this._keyStrokesAllowedInSerial, 0);
            this._navigationKeyCodes.CopyTo(this._keyStrokesAllowedInSerial, this._numericalKeyCodes.Length);
            this._hexKeyCodes.CopyTo(this._keyStrokesAllowedInSerial, this._numericalKeyCodes.Length + this._navigationKeyCodes.Length);

            //Listen for permission change notifications if authentication is active (if null, it's not)
            if (_authClient != null)
            {
                // The handler posts its work to the Dispatcher, so notifications may come from any
                // thread.
                _authClient.PermissionsChanged += WSNPermissionsChanged;

                // Applies the permissions held now, which also sets the toolbar before any node
                // data has arrived.
                SetPermissionsState(_authClient.Permissions);
            }

            // A WebException while loading node types only shows a message, so the control still
            // opens. Any other exception is rethrown from the constructor.
            try
            {
                //Try to initialize the valid node types for the combobox
                ValidNodeTypesViewModel.InitializeValidNodeTypes(this);
            }
            catch (WebException we)
            {
                // The message box is queued on the Dispatcher, so it appears after the constructor
                // has returned.
                this.Dispatcher.BeginInvoke(() => MessageBox.Show(string.Format(System.Globalization.CultureInfo.CurrentCulture, StringLibrary.InitErrorMessageText, we.Message)));
            }
            catch (Exception)
            {
                this.Dispatcher.BeginInvoke(() => { return; });
                throw;
            }
        }

        /// <summary>
        /// Setup the intial view based on the Gateway Config retreived from the backend.
        /// </summary>
        public void RefreshGatewayConfig()
        {
            // Declared outside the callback so the finally block can close them whether or not the
            // read succeeded.
            WebResponse response = null;
            Stream stream = null;
            //Issue web request to the backend to obtain the xml, for rendering of the grid
            WebRequest nodeRequest = _authClient.CreateWebRequest(new Uri(App.HttpScheme + App.ServerIP + "/" + Constants.WebServices.WSNServiceName + "/" + Constants.WebServices.gatewayConfigMethodName));
            // The callback runs on a background thread, and so do its error handlers. Only
            // deserialization happens here; all grid and view-model work is posted to the
            // Dispatcher below.
            nodeRequest.BeginGetResponse(asyncResult =>
            {
                try
                {
                    // EndGetResponse throws a WebException for HTTP error replies, which goes to
                    // the WebException handler below.
                    response = nodeRequest.EndGetResponse(asyncResult);
                    stream = response.GetResponseStream();
                    XmlSerializer serializer = new XmlSerializer(typeof(NationalInstruments.WSN.Models.GatewayConfig));
                    // Deserialization finishes here, on the background thread, before the finally
                    // block closes the stream.
                    TextReader reader = new StreamReader(stream);

                    //This is the data that will be displayed on the page
                    GatewayConfig gatewayConfig = serializer.Deserialize(reader) as GatewayConfig;

                    // Everything that touches the grid or view models runs on the UI thread in
                    // this queued block.
                    this.Dispatcher.BeginInvoke(() =>
                    {
                        //We need to save this so the user isn't constantly having sort
                        var sortDescription = currentSortDescription();

                        //Update the Gateway View Model
                        this._gatewayVm = new GatewayViewModel(gatewayConfig);

                        //Clear WSN View Model so we don't get duplicates, then get all node data into the view model
                        WSNViewModel.ClearAll();

                        // Builds the node view models from the new configuration. They are linked
                        // to the new gateway view model, and the list was cleared just before, so
                        // no nodes are left over from the last load.
                        var allNodes = WSNViewModel.GetAllNodes(gatewayConfig, this._gatewayVm);

                        // The sort taken from the old view is applied to the new one. On the first
                        // load there is no old view, and the sort is Id ascending.
                        PagedCollectionView nodesView = new PagedCollectionView(allNodes);
                        nodesView.SortDescriptions.Add(sortDescription);
                        this._wirelessNodeGrid.ItemsSource = nodesView;
                        // Clearing the selection means the toolbar below is computed with nothing
                        // selected.
                        this._wirelessNodeGrid.SelectedIndex = -1;

                        // 50 is the node limit; AddNode and SetToolbarState use the same number to
                        // turn the Add button off.
                        if (allNodes.Count >= 50)
                        {
                            this._addNodeButton.IsEnabled = false;
                        }

                        // Recomputed from scratch on every load. It is true once any node is
                        // In_Progress (1) or Error (2): for states 0, 3, 2 the loop sets it at the
                        // third node and stops. While it is true, the Firmware button cancels
                        // updates instead of starting one.
                        this._gatewayVm.FirmwareUpdateInProgress = false;

                        foreach (WSNViewModel node in WSNViewModel.GetAllNodes())
                        {
                            if (node.FirmwareUpdateState == (int)FirmwareUpdateState.In_Progress || node.FirmwareUpdateState == (int)FirmwareUpdateState.Error)
                            {
                                this._gatewayVm.FirmwareUpdateInProgress = true;
                                break;
                            }
                        }

                        // The toolbar is computed before DataContext is set, so bindings pick up
                        // the new view model with the buttons already set.
                        SetToolbarState(this._wirelessNodeGrid);
                        this._layoutRoot.DataContext = _gatewayVm;
                    });
                }
                catch (WebException we)    //If ws-node-service not found etc...
                {
                    // A dialog appears only when the failure carries an HTTP response with
                    // headers, and it shows the Reason-Phrase header. Failures with no response
                    // show nothing.
                    var httpResponse = we.Response as HttpWebResponse;
                    if (httpResponse != null && httpResponse.Headers != null)
                    {
                        string reason = httpResponse.Headers["Reason-Phrase"];
                        this.Dispatcher.BeginInvoke(() => MessageBox.Show(string.Format(System.Globalization.CultureInfo.CurrentCulture, StringLibrary.InitErrorMessageText, reason)));
                    }
                }
                catch (Exception)
                {
                    this.Dispatcher.BeginInvoke(() => { return; });
                    throw;
                }
                finally
                {
                    // Runs once the config has been read, or the request has failed.
                    if (stream != null)
                    {
                        // Safe to close here because the configuration has already been read into
                        // memory; the queued UI block works only on the deserialized object.
                        stream.Close();
                    }
                    if (response != null)
                    {
                        response.Close();
                    }
                }
            }, nodeRequest);
        }

        private void AddButtonClick(object sender, RoutedEventArgs e)
        {
            // Same path as the Ctrl+Shift+A shortcut.
            this.AddNode();
        }

        private void RemoveButtonClick(object sender, RoutedEventArgs e)
        {
            // While this flag is set, SetToolbarState keeps Add, Change Mode, Firmware and Import
            // disabled, because resetting ItemsSource fires selection changes for rows that are
            // already gone. The toolbar is recomputed once the flag is cleared.
            WSNViewModel.isRemoving = true;
            this.RemoveSelectedItems();
            // The view is rebuilt from the shared node list after the removal, keeping the current
            // sort, so removed rows leave the grid.
            PagedCollectionView nodesView = new PagedCollectionView(WSNViewModel.GetAllNodes());
            nodesView.SortDescriptions.Add(this.currentSortDescription());
            this._wirelessNodeGrid.ItemsSource = nodesView;
            this._wirelessNodeGrid.SelectedIndex = -1;
            this._wirelessNodeGrid.ItemsSource = nodesView;
            WSNViewModel.isRemoving = false;
            // Recomputed only after the flag is cleared, so the buttons reflect the now empty
            // selection.
            this.SetToolbarState(this._wirelessNodeGrid);
        }

        private void RefreshRevertButtonClick(object sender, RoutedEventArgs e)
        {
            // Pending changes of either kind make the user confirm first, because a refresh
            // replaces the node list with the server's copy. RefreshGatewayConfig returns before
            // its reply arrives, so the flags are still set at the second check and only one
            // refresh starts.
            if (this._gatewayVm.ValidChangesPending || this._gatewayVm.NetworkModeChangesPending)
            {
                // Check for pending changes on the gateway only - since they will all be deleted on refresh or revert.
                if (MessageBox.Show(StringLibrary.RevertWarningDialogMessageText, StringLibrary.RevertWarningDialogTitleText, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    this.RefreshGatewayConfig();
                }
            }

            if (!this._gatewayVm.ValidChangesPending && !this._gatewayVm.NetworkModeChangesPending)
            {
                this.RefreshGatewayConfig();
            }
        }

        private void WirelessNodeGridSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Each selection change recomputes which toolbar buttons apply to the selected rows.
            DataGrid gridSender = sender as DataGrid;
            this.SetToolbarState(gridSender);
        }

        private void WirelessNodeGridKeyDown(object sender, KeyEventArgs e)
        {
            // Key filter for the editable cells, running on KeyDown so a rejected key is marked
            // handled before the cell's text box receives it.
            DataGrid senderGrid = sender as DataGrid;
            // The Delete key removes rows only when the Remove button would be enabled, so it
            // follows the same selection and permission rules. While a cell is being edited it
            // deletes text instead.
            if ((e.Key == Key.Delete) && (this._removeNodeButton.IsEnabled) && !this._isEditing.IsEditing)
            {
                this.RemoveSelectedItems();
            }

            if (this._isEditing.IsEditing)
            {
                // Enter commits the cell and skips the filter, since Enter is in neither allowed
                // set.
                if (e.Key == Key.Enter)
                {
                    senderGrid.CommitEdit(DataGridEditingUnit.Cell, true);
                    return;
                }

                // The column is known by the header text saved in WirelessNodeGridBeginningEdit.
                // Typing A is dropped in an ID cell but accepted in a serial cell, and columns
                // other than these two are not filtered.
                if (this._isEditing.EditingColumnName == StringLibrary.IDColumnText)
                {
                    if (!this._keyStrokesAllowedInID.Contains(e.Key))
                    {
                        e.Handled = true;
                    }
                }
                else if (this._isEditing.EditingColumnName == StringLibrary.SerialNumberColumnText)
                {
                    if (!this._keyStrokesAllowedInSerial.Contains(e.Key))
                    {
                        e.Handled = true;
                    }
                }
            }
        }

        private void SaveButtonClick(object sender, RoutedEventArgs e)
        {
            // Configuration edits are posted first. If network-mode changes are also pending,
            // SendGatewayConfigPost starts the mode post after the configuration succeeds, so the
            // mode post carries the new ConfigId.
            if (this._gatewayVm.ValidChangesPending)
            {
                this.CreateGatewayConfigPost();
            }
            else if (this._gatewayVm.NetworkModeChangesPending)
            {
                // A mode-only save starts the two-step chain at EndNode; SendNodeNetworkModePost
                // follows it with the MeshRouter post.
                this.CreateNodeNetworkModePost(NetworkMode.EndNode);
            }
        }

        private void FirmwareButtonClick(object sender, RoutedEventArgs e)
        {
            // The confirmation appears only when something is pending, because of the
            // short-circuit. Cancelling it does nothing further.
            if (!this._gatewayVm.ValidChangesPending && !this._gatewayVm.NetworkModeChangesPending || MessageBox.Show(StringLibrary.RevertWarningDialogMessageText, StringLibrary.RevertWarningDialogTitleText, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                // While any node's update is running or failed, this button cancels the update for
                // the selected nodes; otherwise it asks for a firmware file and starts an update.
                if (!this._gatewayVm.FirmwareUpdateInProgress)
                {
                    FileInfo firmwareFilename = GetFirmwareFile();
                    if (firmwareFilename != null)
                    {
                        this.CreateFirmwareUpdatePost(firmwareFilename);
                    }
                }
                else
                {
                    this.CreateCancelNodeFirmwareUpdatePost();
                }
            }
        }

        private void ChangeNetworkModeButtonClick(object sender, RoutedEventArgs e)
        {
            // The dialog is bound to the first selected node to show its current mode. The close
            // handler applies the chosen mode to every selected node. The button is enabled only
            // with a selection, so SelectedItems[0] exists.
            NetworkModeSelectDialog networkModeDialog = new NetworkModeSelectDialog();
            networkModeDialog.Title = StringLibrary.SelectNetworkModeDialogTitle;
            networkModeDialog.Closed += this.NetworkModeSelectDialogClosed;
            networkModeDialog.DataContext = this._wirelessNodeGrid.SelectedItems[0] as WSNViewModel;
            networkModeDialog.Show();
        }

        private void ImportButtonClick(object sender, RoutedEventArgs e)
        {
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.Multiselect = false;
            fileDialog.Filter = "WSN Files|*.wsn|Text Files|*.txt|All Files|*.*";
            // FilterIndex is 1-based, so the .wsn filter is selected first.
            fileDialog.FilterIndex = 1;
            
            if (fileDialog.ShowDialog() == true)
            {
                Stream fileStream = null;
                try
                {
                    // Setup the reader for the imported file
                    fileStream = fileDialog.File.OpenRead();
                    using (StreamReader reader = new StreamReader(fileStream))
                    {
                        XmlReaderSettings readerSet = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore };

                        // Ignore DTD, since local definition may differ (which gets past versioning)
                        XmlReader xmlFile = XmlReader.Create(reader, readerSet);

                        XmlSerializer serializer = new XmlSerializer(typeof(NationalInstruments.WSN.Models.Gateway));
                        NationalInstruments.WSN.Models.Gateway file = serializer.Deserialize(xmlFile) as NationalInstruments.WSN.Models.Gateway;

                        // Retreive the old Gateway Config for the config ID only
                        GatewayConfig newConfig = new GatewayConfig();
                        newConfig.ZigbeeChannel = this._gatewayVm.ZigbeeChannel;
                        newConfig.ConfigurationId = this._gatewayVm.ConfigId;
                        // One configuration entry per node in the file; the channel and
                        // configuration ID come from the loaded gateway, not from the file.
                        newConfig.Nodes = new NationalInstruments.WSN.Models.GatewayConfigNode[file.Node.Count()];

                        //Transfer node config from xml file to the new Gateway Config that will be sent to the backend
                        int index = 0;
                        foreach (GatewayNode node in file.Node)
                        {
                            // ModuleCode is copied as text from the file, and the ID is narrowed
                            // to short.
                            GatewayConfigNode newConfigNode = new GatewayConfigNode()
                            {
                                SerialNumber = node.SN,
                                ModuleCode = node.ModuleCode,
                                ID = (short)node.ID
                            };
                            newConfig.Nodes[index++] = newConfigNode;
                        }

                        // Setup and send the update web request
                        WebRequest request = _authClient.CreateWebRequest(new Uri(App.HttpScheme + App.ServerIP + "/" + Constants.WebServices.WSNServiceName + "/" + Constants.WebServices.gatewayConfigMethodName));
                        request.Method = "POST";
                        request.ContentType = "text/plain";
                        // This callback runs on a background thread after the using block has
                        // closed the file. That is harmless because it serializes only the
                        // in-memory newConfig.
                        request.BeginGetRequestStream(new AsyncCallback((asyncResult) =>
                        {
                            try
                            {
                                Stream outStream = request.EndGetRequestStream(asyncResult);

                                XmlSerializer configSerializer = new XmlSerializer(typeof(GatewayConfig));
                                configSerializer.Serialize(outStream, newConfig);
                                outStream.Close();

                                request.BeginGetResponse(new AsyncCallback(this.SendGatewayConfigPost), request);
                            }
                            catch (Exception)
                            {
                                // Exceptions raised inside this callback are not caught by the
                                // catch blocks below, which cover only the synchronous part of the
                                // import.
                                throw;
                            }

                        }), request);
                    }
                }
                catch (WebException we)
                {
                    // Only a WebException raised while the request is being set up reaches this
                    // handler, since the upload itself runs in callbacks.
                    var httpResponse = we.Response as HttpWebResponse;
                    if (httpResponse != null && httpResponse.Headers != null)
                    {
                        Action displayDialog = () =>
                        {
                            var statusCode = (int)httpResponse.StatusCode;
                            // The code treats status -306001 as an out-of-date configuration ID.
                            // The user may then overwrite: the current ID is fetched and the local
                            // configuration posted again.
                            if (statusCode == -306001)
                            {
                                if (MessageBox.Show(StringLibrary.ConfigurationIdOutOfDateText, StringLibrary.ConfigurationIdOutOfDateTitleText, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                                {
                                    this.OverwriteGatewayConfiguration();
                                }
                            }
                            else
                            {
                                string reason = httpResponse.Headers["Reason-Phrase"];
                                MessageBox.Show(string.Format(System.Globalization.CultureInfo.CurrentCulture, StringLibrary.InitErrorMessageText, reason));
                            }
                        };

                        Dispatcher.BeginInvoke(displayDialog);
                    }

                }
                catch (Exception)
                {
                    // Alert the user of the problem
                    MessageBox.Show(string.Format(System.Globalization.CultureInfo.CurrentCulture, StringLibrary.ErrorParsingImportFileText));
                }
                finally
                {
                    // Close the connection on exception
                    if (fileStream != null)
                    {
                        fileStream.Close();
                    }
                }
            }
        }

        private void ExportButtonClick(object sender, RoutedEventArgs e)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.DefaultExt = ".wsn";
            sfd.Filter = "WSN Files|*.wsn|Text Files|*.txt|All Files|*.*";
            sfd.FilterIndex = 1;

            if (sfd.ShowDialog() == true)
            {
                // Asks the service for the full configuration and writes the reply body to the
                // chosen file unchanged.
                WebRequest exportRequest = _authClient.CreateWebRequest(new Uri(App.HttpScheme + App.ServerIP + "/" + Constants.WebServices.WSNServiceName + "/" + Constants.WebServices.maxWSNConfigurationMethodName));

                exportRequest.BeginGetResponse((asyncResult) =>
                {
                    // The SaveFileDialog stream can only be opened on the UI thread, so the copy
                    // runs through the Dispatcher, together with the try that catches its errors.
                    this.Dispatcher.BeginInvoke(() =>
                    {
                        WebResponse response = null;
                        Stream inStream = null;
                        Stream outStream = null;

                        try
                        {
                            response = exportRequest.EndGetResponse(asyncResult);
                            inStream = response.GetResponseStream();
                            int bytesRead = 0;
                            // Copies in 2048-byte chunks: a 5000-byte reply is written as 2048,
                            // 2048 and 904 bytes, and the next Read returns 0 to end the loop.
                            byte[] buffer = new byte[2048];
                            outStream = sfd.OpenFile();

                            while ((bytesRead = inStream.Read(buffer, 0, 2048)) > 0)
                            {
                                outStream.Write(buffer, 0, bytesRead);
                            }

                            outStream.Flush();
                        }
                        catch (WebException we) //If ws-node-service not found etc...
                        {
                            this.Dispatcher.BeginInvoke(() => MessageBox.Show(string.Format(System.Globalization.CultureInfo.CurrentCulture, StringLibrary.ErrorDuringExportText, we.Message)));
                        }
                        catch (IOException)
                        {
                            this.Dispatcher.BeginInvoke(() => MessageBox.Show(StringLibrary.ErrorWritingExportFileText));
                        }
                        catch (Exception)
                        {
                            throw;
                        }
                        finally
                        {
                            // Queued behind the copy, so the streams close once it has run or
                            // failed.
                            this.Dispatcher.BeginInvoke(() =>
                            {
                                if (inStream != null)
                                {
                                    inStream.Close();
                                }

                                if (outStream != null)
                                {
                                    outStream.Close();
                                }

                                if (response != null)
                                {
                                    response.Close();
                                }
                            });
                        }
                    });
                }, exportRequest);
            }
        }

        private void WirelessNodeGridBeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            // The header text is stored so the key filter knows which column is being edited.
            this._isEditing.IsEditing = true;
            this._isEditing.EditingColumnName = e.Column.Header as string;

            // Global Editing flag, used by models to filter writes to the GUI
            this._gatewayVm.IsEditing = true;

            // Add, Firmware and Change Mode are turned off while a cell is open, so no request can
            // start from a half-entered row.
            this.DisableToolbar();
        }

        private void WirelessNodeGridCellEditEnded(object sender, DataGridCellEditEndedEventArgs e)
        {
            // Clears the editing state, then recomputes the whole toolbar, which also turns Import
            // back on.
            this._isEditing.IsEditing = false;
            this._isEditing.EditingColumnName = string.Empty;
            this._gatewayVm.IsEditing = false;
            this.ReEnableToolbar();
        }

        /// <summary>
        /// Starts a configuration post; BuildGatewayConfigPost writes the body from the current
        /// node list once the request stream is available. Only errors raised while setting up the
        /// request are caught here.
        /// </summary>
        private void CreateGatewayConfigPost()
        {
            try
            {
                // Setup the request to send the new gateway config to the backend
                WebRequest request = _authClient.CreateWebRequest(new Uri(App.HttpScheme + App.ServerIP + "/" + Constants.WebServices.WSNServiceName + "/" + Constants.WebServices.gatewayConfigMethodName));
                request.Method = "POST";
                request.ContentType = "text/plain";
                request.BeginGetRequestStream(new AsyncCallback(this.BuildGatewayConfigPost), request);
            }
            catch (WebException we)
            {
                this.Dispatcher.BeginInvoke(() => MessageBox.Show(string.Format(System.Globalization.CultureInfo.CurrentCulture, StringLibrary.InitErrorMessageText, we.Message)));
            }
            catch (Exception)
            {
                this.Dispatcher.BeginInvoke(() => { return; });
                throw;
            }
        }

        /// <summary>
        /// Used after an out-of-date ID reply. It reads the server's current configuration ID and
        /// stores it, then posts the local configuration again, so the local node list replaces the
        /// one on the server.
        /// </summary>
        private void OverwriteGatewayConfiguration()
        {
            WebResponse response = null;
            Stream stream = null;

            // Grab the configuration ID off the system
            WebRequest itemRequest = _authClient.CreateWebRequest(new Uri(App.HttpScheme + App.ServerIP + "/" + Constants.WebServices.WSNServiceName + "/" + Constants.WebServices.currentConfigurationIDMethodName));
            // As in RefreshGatewayConfig, the callback and its error handlers run on a background
            // thread, and the reply is read there, before the streams close.
            itemRequest.BeginGetResponse(asyncResult =>
            {
                try
                {
                    response = itemRequest.EndGetResponse(asyncResult);
                    stream = response.GetResponseStream();
                    StreamReader reader = new StreamReader(stream);
                    string configurationIdXml = reader.ReadToEnd();

                    this.Dispatcher.BeginInvoke(() =>
                    {
                        // Runs on the UI thread, so the new ID is stored before
                        // CreateGatewayConfigPost builds a body that reads it.
                        this._gatewayVm.ConfigId = extractConfigurationId(configurationIdXml);
                        this.CreateGatewayConfigPost();
                    });
                }
                catch (WebException we)    //If ws-node-service not found etc...
                {
                    var httpResponse = we.Response as HttpWebResponse;
                    if (httpResponse != null && httpResponse.Headers != null)
                    {
                        string reason = httpResponse.Headers["Reason-Phrase"];
                        this.Dispatcher.BeginInvoke(() => MessageBox.Show(string.Format(System.Globalization.CultureInfo.CurrentCulture, StringLibrary.InitErrorMessageText, reason)));
                    }
                }
                catch (Exception)
                {
                    this.Dispatcher.BeginInvoke(() => { return; });
                    throw;
                }
                finally
                {
                    if (stream != null)
                    {
                        stream.Close();
                    }
                    if (response != null)
                    {
                        response.Close();
                    }
                }
            }, itemRequest);
        }

        /// <summary>
        /// Runs on a background thread with the request stream ready. It serializes the channel,
        /// the current ConfigId and every node in the shared list, then waits for the reply in
        /// SendGatewayConfigPost.
        /// </summary>
        private void BuildGatewayConfigPost(IAsyncResult asyncResult)
        {
            WebRequest request = asyncResult.AsyncState as WebRequest;
            if (request != null)
            {
                Stream outStream = null;
                try
                {
                    outStream = request.EndGetRequestStream(asyncResult);

                    //Write the xml we need to send to the backend
                    XmlSerializer serializer = new XmlSerializer(typeof(GatewayConfig));
                    GatewayConfig item = new GatewayConfig();
                    item.ZigbeeChannel = this._gatewayVm.ZigbeeChannel;
                    item.ConfigurationId = this._gatewayVm.ConfigId;

                    // The array is sized by NodeCount and filled by enumerating the same list, so
                    // each slot gets one node.
                    item.Nodes = new GatewayConfigNode[WSNViewModel.NodeCount];

                    int nodeIndex = 0;
                    foreach (WSNViewModel node in WSNViewModel.GetAllNodes())
                    {
                        GatewayConfigNode configNode = new GatewayConfigNode();
                        configNode.SerialNumber = node.SerialNumber;
                        configNode.ID = node.Id;
                        // NodeType is written as lowercase hex with no prefix: 26 becomes "1a".
                        configNode.ModuleCode = node.NodeType.ToString("x");
                        item.Nodes[nodeIndex++] = configNode;
                    }

                    serializer.Serialize(outStream, item);
                    outStream.Close();

                    //Start the web request to obtain the backend response
                    request.BeginGetResponse(new AsyncCallback(this.SendGatewayConfigPost), request);
                }
                catch (WebException we)
                {
                    this.Dispatcher.BeginInvoke(() => MessageBox.Show(string.Format(System.Globalization.CultureInfo.CurrentCulture, StringLibrary.InitErrorMessageText, we.Message)));
                }
                finally
                {
                    if (outStream != null)
                    {
                        outStream.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Handles the configuration reply. The body holds the new ConfigurationId, which is stored
        /// for the next post. Then it either continues with pending network-mode changes or
        /// refreshes the grid.
        /// </summary>
        private void SendGatewayConfigPost(IAsyncResult asyncResult)
        {
            //Obtain the response
            WebRequest request = asyncResult.AsyncState as WebRequest;

            try
            {
                HttpWebResponse response = request.EndGetResponse(asyncResult) as HttpWebResponse;

                //We expect a 200 status
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    Stream inStream = response.GetResponseStream();
                    StreamReader reader = new StreamReader(inStream);
                    //We need to stew this ID away so that we have it for subsequent config posts from the client
                    this._gatewayVm.ConfigId = extractConfigurationId(reader.ReadToEnd());
                    this.Dispatcher.BeginInvoke(delegate()
                    {
                        this._gatewayVm.ValidChangesPending = false;
                    });

                    // Only one follow-up runs: the mode chain, which ends in a refresh of its own,
                    // or a refresh now.
                    if (this._gatewayVm.NetworkModeChangesPending)
                    {
                        this.CreateNodeNetworkModePost(NetworkMode.EndNode);
                    }
                    else
                    {
                        this.RefreshGatewayConfig();
                    }

                }
                // A reply other than 200 that raises no exception is closed without any message or
                // refresh.
                response.Close();
            }
            catch (WebException we)
            {
                // Out-of-date ID replies offer an overwrite; any other HTTP error shows the
                // Reason-Phrase header. The dialog is queued on the UI thread because this
                // callback runs in the background.
                var httpResponse = we.Response as HttpWebResponse;
                if (httpResponse != null && httpResponse.Headers != null)
                {
                    Action displayDialog = () =>
                    {
                        var statusCode = (int)httpResponse.StatusCode;
                        if (statusCode == -306001)
                        {
                            if (MessageBox.Show(StringLibrary.ConfigurationIdOutOfDateText, StringLibrary.ConfigurationIdOutOfDateTitleText, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                            {
                                this.OverwriteGatewayConfiguration();
                            }
                        }
                        else
                        {
                            string reason = httpResponse.Headers["Reason-Phrase"];
                            MessageBox.Show(string.Format(System.Globalization.CultureInfo.CurrentCulture, StringLibrary.InitErrorMessageText, reason));
                        }
                    };

                    Dispatcher.BeginInvoke(displayDialog);
                }
            }
        }

        /// <summary>
        /// Starts one network-mode post for the given mode; BuildNetworkModePost and
        /// SendNodeNetworkModePost carry the request and mode along in NodeNetworkModeArgs.
        /// </summary>
        private void CreateNodeNetworkModePost(NetworkMode mode)
        {
            try
            {
                WebRequest request = _authClient.CreateWebRequest(new Uri(App.HttpScheme + App.ServerIP + "/" + Constants.WebServices.WSNServiceName + "/" + Constants.WebServices.nodeNetworkModeMethodName));
                request.Method = "POST";
                request.ContentType = "text/xml";

                NodeNetworkModeArgs requestArgs = new NodeNetworkModeArgs();
                requestArgs.mode = mode;
                requestArgs.request = request;

                request.BeginGetRequestStream(new AsyncCallback(this.BuildNetworkModePost), requestArgs);
            }
            catch (WebException)
            { 
            }
        }

        /// <summary>
        /// Builds the body for one mode: the current ConfigId, the mode number and the serial
        /// numbers of matching nodes. With nodes A (timestamp &gt; 0, mode 0), B (timestamp &gt; 0,
        /// mode 1) and C (timestamp 0, mode 0), the EndNode post lists A, the MeshRouter post lists
        /// B, and C is in neither.
        /// </summary>
        private void BuildNetworkModePost(IAsyncResult asyncResult)
        {
            NodeNetworkModeArgs requestArgs = (asyncResult.AsyncState as NodeNetworkModeArgs);
            WebRequest request = requestArgs.request;
            NetworkMode currentNetworkMode = requestArgs.mode;

            if (request != null)
            {
                Stream outStream = null;
                try
                {
                    outStream = request.EndGetRequestStream(asyncResult);

                    XmlSerializer serializer = new XmlSerializer(typeof(NationalInstruments.WSN.Models.NodeNetworkMode));

                    NationalInstruments.WSN.Models.NodeNetworkMode item = new NodeNetworkMode();
                    item.ConfigurationId = this._gatewayVm.ConfigId;

                    // EndNode is sent as 0 and MeshRouter as 1.
                    item.NetworkMode = (ushort)currentNetworkMode;

                    List<NationalInstruments.WSN.Models.NodeNetworkModeNode> modifiedNodesList = new List<NationalInstruments.WSN.Models.NodeNetworkModeNode>();

                    foreach (WSNViewModel node in WSNViewModel.GetAllNodes())
                    {
                        NationalInstruments.WSN.Models.NodeNetworkModeNode modifiedNode = new NationalInstruments.WSN.Models.NodeNetworkModeNode();
                        //We only add nodes that have been previously talked to and are in transition states
                        if ((node.LastPacketTimestamp != 0) && (node.NetworkMode == (short)currentNetworkMode))
                        {
                            modifiedNode.SerialNumber = node.SerialNumber;
                            modifiedNodesList.Add(modifiedNode);
                        }
                    }

                    // An empty list gives an empty Nodes array.
                    item.Nodes = modifiedNodesList.ToArray();

                    serializer.Serialize(outStream, item);
                    outStream.Close();

                    // A fresh argument object carries the same mode on to the response handler,
                    // which decides from it whether the second post is needed.
                    NodeNetworkModeArgs responseArgs = new NodeNetworkModeArgs();
                    responseArgs.mode = currentNetworkMode;
                    responseArgs.request = request;
                    request.BeginGetResponse(new AsyncCallback(this.SendNodeNetworkModePost), responseArgs);
                }
                catch (WebException we)
                {
                    this.Dispatcher.BeginInvoke(() => MessageBox.Show(string.Format(System.Globalization.CultureInfo.CurrentCulture, StringLibrary.InitErrorMessageText, we.Message)));
                }
                finally
                {
                    if (outStream != null)
                    {
                        outStream.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Handles a network-mode reply. It stores the new ConfigId before any next post, so the
        /// MeshRouter post sends the ID returned by the EndNode post.
        /// </summary>
        private void SendNodeNetworkModePost(IAsyncResult asyncResult)
        {
            NodeNetworkModeArgs requestArgs = (asyncResult.AsyncState as NodeNetworkModeArgs);
            WebRequest request = requestArgs.request;
            NetworkMode currentNetworkMode = requestArgs.mode;

            try
            {
                HttpWebResponse response = request.EndGetResponse(asyncResult) as HttpWebResponse;

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    Stream inStream = response.GetResponseStream();
                    StreamReader reader = new StreamReader(inStream);
                    this._gatewayVm.ConfigId = extractConfigurationId(reader.ReadToEnd());

                    //If we're changing to mesh router, we need to issue the post a second time, with end node 
                    //since we don't want to mess with the Id state while mesh router is invoked
                    //After we issue the end node network mode post ( which calls refresh ), we're done with both transitions
                    if (currentNetworkMode == NetworkMode.EndNode)
                    {
                        this.CreateNodeNetworkModePost(NetworkMode.MeshRouter);
                    }
                    else
                    {
                        // The pending flag is cleared on the UI thread only after the second post
                        // succeeds; the refresh then reloads the nodes with their new modes.
                        this.Dispatcher.BeginInvoke(() => this._gatewayVm.NetworkModeChangesPending = false);
                        this.RefreshGatewayConfig();
                    }
                }
                // A reply other than 200 ends the chain: the flag stays set and no refresh
                // happens.
                response.Close();
            }
            catch (WebException we)
            {
                var httpResponse = we.Response as HttpWebResponse;
                if (httpResponse != null && httpResponse.Headers != null)
                {
                    Action displayDialog = () =>
                    {
                        var statusCode = (int)httpResponse.StatusCode;
                        if (statusCode == -306001)
                        {
                            if (MessageBox.Show(StringLibrary.ConfigurationIdOutOfDateText, StringLibrary.ConfigurationIdOutOfDateTitleText, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                            {
                                this.OverwriteGatewayConfiguration();
                            }
                        }
                        else
                        {
                            string reason = httpResponse.Headers["Reason-Phrase"];
                            MessageBox.Show(string.Format(System.Globalization.CultureInfo.CurrentCulture, StringLibrary.InitErrorMessageText, reason));
                        }
                    };

                    Dispatcher.BeginInvoke(displayDialog);
                }
            }
        }

        private void CreateCancelNodeFirmwareUpdatePost()
        {
            try
            {
                WebRequest request = _authClient.CreateWebRequest(new Uri(App.HttpScheme + App.ServerIP + "/" + Constants.WebServices.WSNServiceName + "/" + Constants.WebServices.cancelNodeFirmwareUpdateMethodName));
                request.Method = "POST";
                request.ContentType = "text/plain";
                // The selection is read here, on the UI thread; the request stream arrives on a
                // background thread, where the grid can't be touched.
                List<WSNViewModel> selectedNodes = this._wirelessNodeGrid.SelectedItems.Cast<WSNViewModel>().ToList();
                // The lambda passes the captured selection to the builder, and the request still
                // travels as AsyncState.
                request.BeginGetRequestStream(asyncResult => BuildCancelNodeFirwmarePost(asyncResult, selectedNodes), request);
            }
            catch (WebException we)
            {
                this.Dispatcher.BeginInvoke(() => MessageBox.Show(string.Format(System.Globalization.CultureInfo.CurrentCulture, StringLibrary.InitErrorMessageText, we.Message)));
            }
            catch (Exception)
            {
                this.Dispatcher.BeginInvoke(() => { return; });
                throw;
            }
        }

        /// <summary>
        /// Writes the cancel body on a background thread: the current ConfigId and one entry per
        /// selected node's serial number, then waits for the reply in SendCancelNodeFirmwarePost.
        /// </summary>
        private void BuildCancelNodeFirwmarePost(IAsyncResult asyncResult, List<WSNViewModel> selectedNodes)
        {
            //Get a reference to the web request
            WebRequest request = asyncResult.AsyncState as WebRequest;

            if (request != null)
            {
                Stream outStream = request.EndGetRequestStream(asyncResult);
                XmlSerializer serializer = new XmlSerializer(typeof(CancelNodeFirmwareUpdate));

                CancelNodeFirmwareUpdate item = new CancelNodeFirmwareUpdate();
                item.ConfigurationId = this._gatewayVm.ConfigId;
                // This should be only the selected items in the table
                item.Nodes = new CancelNodeFirmwareUpdateNode[selectedNodes.Count];
                int nodeIndex = 0;
                foreach (WSNViewModel node in selectedNodes)
                {
                    CancelNodeFirmwareUpdateNode configNode = new CancelNodeFirmwareUpdateNode();

                    configNode.SerialNumber = node.SerialNumber;

                    item.Nodes[nodeIndex++] = configNode;
                }

                serializer.Serialize(outStream, item);
                outStream.Close();

                request.BeginGetResponse(new AsyncCallback(this.SendCancelNodeFirmwarePost), request);
            }   
        }

        /// <summary>
        /// A 200 reply refreshes the grid so the nodes' firmware states and the in-progress flag
        /// are recomputed. An HTTP error shows the Reason-Phrase header.
        /// </summary>
        private void SendCancelNodeFirmwarePost(IAsyncResult asyncResult)
        {
            WebRequest request = asyncResult.AsyncState as WebRequest;

            if (request != null)
            {
                try
                {
                    HttpWebResponse response = request.EndGetResponse(asyncResult) as HttpWebResponse;

                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        this.RefreshGatewayConfig();
                    }
                    response.Close();
                }
                catch (WebException we)
                {
                    var httpResponse = we.Response as HttpWebResponse;
                    if (httpResponse != null && httpResponse.Headers != null)
                    {
                        Action displayDialog = () =>
                        {
                            string reason = httpResponse.Headers["Reason-Phrase"];
                            MessageBox.Show(string.Format(System.Globalization.CultureInfo.CurrentCulture, StringLibrary.InitErrorMessageText, reason));
                        };

                        Dispatcher.BeginInvoke(displayDialog);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the chosen firmware file, or null when the dialog is cancelled, in which case
        /// FirmwareButtonClick posts nothing.
        /// </summary>
        private FileInfo GetFirmwareFile()
        {
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.Filter = "Firmware Files|*.pkg|All Files|*.*";
            fileDialog.FilterIndex = 1;

            if (fileDialog.ShowDialog() == true)
            {
                return fileDialog.File;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Runs on the UI thread, so it can read SelectedItems directly. The node list XML is
        /// serialized to a string and stored under "nodes", with the firmware FileInfo under
        /// "firmware-image". PostMultiPartFirmware writes both into one multipart request.
        /// </summary>
        private void CreateFirmwareUpdatePost(FileInfo firmwareFileInfo)
        {
            try
            {
                //Build up the XML part of the multipart form for firmware
                XmlSerializer serializer = new XmlSerializer(typeof(NationalInstruments.WSN.Models.NodeFirmwareUpdate));
                NationalInstruments.WSN.Models.NodeFirmwareUpdate item = new NationalInstruments.WSN.Models.NodeFirmwareUpdate();
                item.ConfigurationId = this._gatewayVm.ConfigId;
                // This should be only the selected items in the table
                item.Nodes = new NationalInstruments.WSN.Models.NodeFirmwareUpdateNode[this._wirelessNodeGrid.SelectedItems.Count];
                int nodeIndex = 0;
                foreach (WSNViewModel node in this._wirelessNodeGrid.SelectedItems)
                {
                    NationalInstruments.WSN.Models.NodeFirmwareUpdateNode configNode = new NationalInstruments.WSN.Models.NodeFirmwareUpdateNode();

                    configNode.SerialNumber = node.SerialNumber;

                    item.Nodes[nodeIndex++] = configNode;
                }

                StringWriter stringWriter = new StringWriter();

                serializer.Serialize(stringWriter, item);

                Dictionary<string, object> firmwareData = new Dictionary<string, object>();
                firmwareData.Add("nodes", stringWriter.ToString());
                firmwareData.Add("firmware-image", firmwareFileInfo);
                this.PostMultiPartFirmware(firmwareData);

            }
            catch (WebException we)
            {
                this.Dispatcher.BeginInvoke(() => MessageBox.Show(string.Format(System.Globalization.CultureInfo.CurrentCulture, StringLibrary.InitErrorMessageText, we.Message)));
            }
            catch (Exception e)
            {
                this.Dispatcher.BeginInvoke(() => MessageBox.Show(string.Format(System.Globalization.CultureInfo.CurrentCulture, StringLibrary.InitErrorMessageText, e.Message)));
                throw;
            }
        }

        /// <summary>
        /// Posts the firmware parts as multipart/form-data. The boundary must be the same string in
        /// the Content-Type header and in the serializer, or the parts can't be separated.
        /// </summary>
        private void PostMultiPartFirmware(object parameters)
        {
            WebRequest request = _authClient.CreateWebRequest(new Uri(App.HttpScheme + App.ServerIP + "/" + Constants.WebServices.WSNServiceName + "/" + Constants.WebServices.nodeFirmwareUpdateMethodName));
            request.Method = "POST";

            //Create the boundary and MIME-content-type
            Random random = new Random((int)DateTime.Now.Ticks);
            // The seed is the low 32 bits of the current tick count. If Next returns 123456, the
            // boundary is "-----boundary123456".
            int boundaryNumber = random.Next(0, int.MaxValue);
            string boundary = "-----boundary" + boundaryNumber.ToString();

            request.ContentType = "multipart/form-data; boundary=" + boundary;

            // Runs on a background thread once the request stream is available; the serializer
            // writes the parts and the closing boundary before the stream is closed.
            request.BeginGetRequestStream(asyncResult =>
            {
                //Stream to begin writing to the server
                Stream outStream = request.EndGetRequestStream(asyncResult);

                //MultiPartSerializer for multipart writing
                Contracts.DataContractMultiPartSerializer multipartSerializer = new Contracts.DataContractMultiPartSerializer(boundary);
            
                //Write the multi part data, ending it properly
                multipartSerializer.WriteObject(outStream, parameters);
                outStream.Close();

                //Start the web request to obtain the backend response
                request.BeginGetResponse(new AsyncCallback(this.SendFirmwareUpdatePost), request);

            }, request);
        }

        /// <summary>
        /// Handles the firmware upload reply. A 200 refreshes the grid, which shows the nodes as
        /// updating and turns the Firmware button into cancel.
        /// </summary>
        private void SendFirmwareUpdatePost(IAsyncResult asyncResult)
        {            
            WebRequest request = asyncResult.AsyncState as WebRequest;

            if (request != null)
            {
                try
                {
                    HttpWebResponse response = request.EndGetResponse(asyncResult) as HttpWebResponse;

                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        this.RefreshGatewayConfig();
                    }
                    response.Close();
                    
                }
                catch (WebException we)
                {
                    var httpResponse = we.Response as HttpWebResponse;
                    if (httpResponse != null && httpResponse.Headers != null)
                    {
                        Action displayDialog = () =>
                        {
                            // The code shows Reason-Phrase for status codes of zero or below and
                            // StatusDescription for positive codes.
                            if ((int)httpResponse.StatusCode <= 0)
                            {
                                string reason = httpResponse.Headers["Reason-Phrase"];
                                MessageBox.Show(string.Format(System.Globalization.CultureInfo.CurrentCulture, StringLibrary.InitErrorMessageText, reason));
                            }
                            else
                            {
                                MessageBox.Show(string.Format(System.Globalization.CultureInfo.CurrentCulture, StringLibrary.InitErrorMessageText, httpResponse.StatusDescription));
                            }
                        };

                        Dispatcher.BeginInvoke(displayDialog);
                    }
                }
            }
        }

        /// <summary>
        /// Adds a blank node to the shared list and opens it for editing at once. Because it is the
        /// current row, the row-edit and Escape handlers keep the user in the serial column until a
        /// serial number is entered.
        /// </summary>
        private void AddNode()
        {
            WSNViewModel newNode = new WSNViewModel();
            WSNViewModel.AddNode(newNode);

            // Format the new item to serial number cell 
            this._wirelessNodeGrid.Focus();
            this._wirelessNodeGrid.SelectedItem = newNode;
            // Editing starts in column 1, whose header the constructor sets to the node type text.
            this._wirelessNodeGrid.CurrentColumn = this._wirelessNodeGrid.Columns[1];
            this._wirelessNodeGrid.ScrollIntoView(newNode, this._wirelessNodeGrid.CurrentColumn);
            this._wirelessNodeGrid.BeginEdit();

            // Turns Add off once the 50th node is added; SetToolbarState applies the same limit
            // whenever it recomputes.
            if (WSNViewModel.NodeCount == 50)
            {
                this._addNodeButton.IsEnabled = false;
            }
        }

        private void RemoveSelectedItems()
        {
            // Need this since SelectedItems is an endless loop
            IList selectedItems = this._wirelessNodeGrid.SelectedItems;

            // The selection is copied first, because removing nodes changes SelectedItems while it
            // would still be enumerated.
            List<WSNViewModel> nodeToRemove = new List<WSNViewModel>(selectedItems.Count);
            foreach (WSNViewModel node in selectedItems)
            {
                nodeToRemove.Add(node);
            }

            foreach (WSNViewModel node in nodeToRemove)
            {
                WSNViewModel.RemoveNode(node);
            }

            // To avoid writing to the grid
            this._gatewayVm.IsEditing = false;

            // Add is enabled only if at least one node was removed; removing any node drops the
            // count below 50.
            this._addNodeButton.IsEnabled = nodeToRemove.Count > 0;
        }

        /// <summary>
        /// Decides every toolbar button from write access, the removal flag, the selection and the
        /// firmware flag. It runs after each selection change, refresh, removal and cell edit.
        /// </summary>
        private void SetToolbarState(DataGrid dg)
        {
            if (!this._wsnWriteAccess)
            {
                // Without write access the whole toolbar, the grid and the channel selector are
                // locked, whatever is selected.
                this._addNodeButton.IsEnabled = this._changeNetworkModeButton.IsEnabled = this._removeNodeButton.IsEnabled = this._updateFirmwareButton.IsEnabled = this._importButton.IsEnabled = false;
                this._wirelessNodeGrid.IsReadOnly = true;
                this._zigbeeSelector.IsEnabled = false;
                return;
            }

            this._wirelessNodeGrid.IsReadOnly = false;
            this._zigbeeSelector.IsEnabled = true;
            // When removing a node, it doesnt deselect it and changes the selection from the grid
            if (WSNViewModel.isRemoving == true)
            {
                this._addNodeButton.IsEnabled = this._changeNetworkModeButton.IsEnabled = this._updateFirmwareButton.IsEnabled = this._importButton.IsEnabled = false;
                return;
            }

            // The three flags start true and can only turn false while the selected rows are
            // scanned.
            bool allNodesAreSameType = true;
            bool allNodesAreNotConnected = true;
            bool allNodesHaveSameState = true;

            this._removeNodeButton.IsEnabled = dg.SelectedItems.Count >= 1;
            if (this._removeNodeButton.IsEnabled)
            {
                ushort currentNodeType = (dg.SelectedItems[0] as WSNViewModel).NodeType;
                short currentNodeState = (dg.SelectedItems[0] as WSNViewModel).FirmwareUpdateState;
                // The scan stops early once both the connection and type flags are false. The
                // state flag may then be left unchecked, which is harmless because every branch
                // that enables a button also needs one of those two.
                for (int i = 0; (allNodesAreNotConnected || allNodesAreSameType) && i < dg.SelectedItems.Count; i++)
                {
                    WSNViewModel node = dg.SelectedItems[i] as WSNViewModel;
                    if (allNodesAreNotConnected)
                    {
                        // The flag stays true only while the converter returns false for each
                        // node's LastPacketTimestamp.
                        allNodesAreNotConnected = !(bool)new IsDisconnectedToBooleanConverter().Convert(node.LastPacketTimestamp, typeof(bool), null, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    if (allNodesAreSameType)
                    {
                        allNodesAreSameType = node.NodeType == currentNodeType;
                    }
                    if (allNodesHaveSameState)
                    {
                        allNodesHaveSameState = node.FirmwareUpdateState == currentNodeState;
                    }
                }

                if (this._gatewayVm.FirmwareUpdateInProgress)
                {
                    // During an update, the button cancels. It is enabled only when all selected
                    // nodes pass the connection check, share one type and one state, and that
                    // state is In_Progress or Error. Two selected nodes of one type both in state
                    // 2 enable it; states 1 and 2 do not.
                    if (allNodesAreNotConnected && allNodesHaveSameState && allNodesAreSameType && (currentNodeState == (int)FirmwareUpdateState.In_Progress || currentNodeState == (int)FirmwareUpdateState.Error))
                    {
                        this._updateFirmwareButton.IsEnabled = true;
                    }
                    else
                    {
                        this._updateFirmwareButton.IsEnabled = false;
                    }
                }
                else
                {
                    // With no update running, the selected nodes must pass the connection check
                    // and share a node type to start an update.
                    this._updateFirmwareButton.IsEnabled = allNodesAreNotConnected && allNodesAreSameType;
                }
            }
            else
            {
                // With nothing selected, Remove, Firmware and Change Mode all end up disabled.
                allNodesAreSameType = false;
                allNodesAreNotConnected = false;
                this._updateFirmwareButton.IsEnabled = false;
            }

            // Import is blocked while a cell is being edited.
            this._importButton.IsEnabled = !this._isEditing.IsEditing;
            this._changeNetworkModeButton.IsEnabled = allNodesAreNotConnected;
            // Add is recomputed from the node count, so it comes back on after a removal takes the
            // count below 50.
            this._addNodeButton.IsEnabled = WSNViewModel.NodeCount < 50;
        }

        private void DisableToolbar()
        {
            // Remove and Import are left as they are; CellEditEnded restores the rest through
            // SetToolbarState.
            this._addNodeButton.IsEnabled = this._updateFirmwareButton.IsEnabled = this._changeNetworkModeButton.IsEnabled = false;
        }

        private void ReEnableToolbar()
        {
            this.SetToolbarState(this._wirelessNodeGrid);
        }

        private SortDescription currentSortDescription()
        {
            // The first sort of the current view is kept, so a refresh or removal keeps the user's
            // order. Before the first load there is no view, and the default below is used.
            if (this._wirelessNodeGrid.ItemsSource != null)
            {
                PagedCollectionView nodesView = (PagedCollectionView)this._wirelessNodeGrid.ItemsSource;
                SortDescriptionCollection sortColumns = nodesView.SortDescriptions;
                return sortColumns.First();
            }

            // Default case
            return new SortDescription("Id", ListSortDirection.Ascending);
        }

        /// <summary>
        /// Reads the number between the first &lt;ConfigurationId&gt; and &lt;/ConfigurationId&gt;
        /// tags without parsing the XML. For
        /// "&lt;r&gt;&lt;ConfigurationId&gt;42&lt;/ConfigurationId&gt;&lt;/r&gt;" startIndex points
        /// just past the open tag, length is 2, and 42 is returned. Without the tags, or with a
        /// non-numeric value, Substring or uint.Parse throws.
        /// </summary>
        private uint extractConfigurationId(string configurationIdXml)
        {
            string openTagString = "<ConfigurationId>";
            string closeTagString = "</ConfigurationId>";

            int startIndex = configurationIdXml.IndexOf(openTagString) + openTagString.Length;
            int length = configurationIdXml.IndexOf(closeTagString) - startIndex;

            return uint.Parse(configurationIdXml.Substring(startIndex, length));
        }

        private void NetworkModeSelectDialogClosed(object sender, EventArgs e)
        {
            NetworkModeSelectDialog senderDialog = sender as NetworkModeSelectDialog;
            // Only a confirmed dialog changes anything; the chosen mode is written to every
            // selected node, not just the one the dialog showed.
            if (senderDialog.DialogResult == true)
            {
                foreach (WSNViewModel node in this._wirelessNodeGrid.SelectedItems)
                {
                    node.NetworkMode = senderDialog.NetworkMode;
                }
            }
        }

        private void _layoutRoot_KeyUp(object sender, KeyEventArgs e)
        {
            // Ctrl+Shift+R works like the Refresh button, but only configuration edits make it ask
            // first; network-mode changes alone do not.
            if (e.Key == Key.R)
            {
                if ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                {
                    if (this._gatewayVm.ValidChangesPending)
                    {
                        // Check for pending changes on the gateway only - since they will all be deleted on refresh or revert.
                        if (MessageBox.Show(StringLibrary.RevertWarningDialogMessageText, StringLibrary.RevertWarningDialogTitleText, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                        {
                            this.RefreshGatewayConfig();
                        }
                    }
                    else if (!this._gatewayVm.ValidChangesPending)
                    {
                        this.RefreshGatewayConfig();
                    }
                }
            }
            else if (e.Key == Key.A)
            {
                // Like the Add button, so read-only users and a full list of 50 can't add.
                if ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control && this._addNodeButton.IsEnabled)
                {
                    AddNode();
                }
            }
            else if (e.Key == Key.S)
            {
                // Ctrl+Shift+S saves when both modifiers are held.
                if ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                {
                    // This shortcut saves config edits only, and only with write access. Mode-only
                    // changes need the Save button.
                    if (this._wsnWriteAccess && this._gatewayVm.ValidChangesPending)
                    {
                        this.CreateGatewayConfigPost();
                    }
                }
            }
        }

        private void _wirelessNodeGrid_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
            // A row with an empty serial number can't be left: the serial column (index 2) is made
            // current and editing reopens.
            WSNViewModel selectedNode = (WSNViewModel)this._wirelessNodeGrid.SelectedItem;
            if (selectedNode.SerialNumber == "")
            {
                this._wirelessNodeGrid.CurrentColumn = this._wirelessNodeGrid.Columns[2];
                this._wirelessNodeGrid.BeginEdit();
            }
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBoxSender = sender as ComboBox;
            // Commits only while the drop-down is open, so only a choice made in the list commits
            // the cell.
            if (comboBoxSender.IsDropDownOpen)
            {
                _wirelessNodeGrid.CommitEdit();
            }
        }

        private void ComboBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Enter in the combo box commits its value without waiting for the row to end.
                _wirelessNodeGrid.CommitEdit();
            }
        }

        private void _wirelessNodeGrid_KeyUp(object sender, KeyEventArgs e)
        {
            // Escape on a row whose serial number is still empty reopens the serial cell, as
            // RowEditEnding does.
            if (e.Key == Key.Escape)
            {
                WSNViewModel selectedNode = (WSNViewModel)this._wirelessNodeGrid.SelectedItem;
                if (selectedNode.SerialNumber == "")
                {
                    this._wirelessNodeGrid.CurrentColumn = this._wirelessNodeGrid.Columns[2];
                    this._wirelessNodeGrid.BeginEdit();
                }
            }
        }

        /// <summary>
        /// True when any permission's Name equals the given name, ignoring case: "wsnwrite" matches
        /// "WSNWrite". An empty array gives false.
        /// </summary>
        private Boolean HasPermission(string permission, Permission[] permissions)
        {
            IEnumerable<string> permissionStrings = from p in permissions select p.Name;

            return permissionStrings.Contains(permission, StringComparer.InvariantCultureIgnoreCase);
        }

        private void WSNPermissionsChanged(object sender, PermissionsChangedEventArgs args)
        {
            // Queued on the Dispatcher because the state change ends in SetToolbarState, which
            // touches controls.
            Dispatcher.BeginInvoke(() => SetPermissionsState(args.Permissions));
        }

        private void SetPermissionsState(Permission[] permissions)
        {
            // With backend security disabled, read and write are both granted, whatever
            // permissions are passed.
            if (_authClient.SecurityStatus == NIAuthenticator.BackendSecurityStatus.Disabled)
            {
                _wsnReadAcess = _wsnWriteAccess = true;
            }
            else
            {
                _wsnReadAcess = HasPermission(WSNControl.wsnReadPermission, permissions);
                _wsnWriteAccess = HasPermission(WSNControl.wsnWritePermission, permissions);
            }
            
            // The toolbar is recomputed at once so a change of permissions locks or unlocks the
            // grid right away.
            SetToolbarState(_wirelessNodeGrid);
        }
    }
}
