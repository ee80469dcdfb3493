namespace NationalInstruments.WSN.ViewModels
{ 
   using System;
   using System.Collections.ObjectModel;
   using System.Globalization;
   using System.Text.RegularExpressions;
   using NationalInstruments.WSN.Exceptions;
   using NationalInstruments.WSN.Models;
   using System.ComponentModel;

   [CLSCompliant(false)]
   public class WSNViewModel : INotifyPropertyChanged
   {
      #region Fields
      /// <summary>
      /// Shared by every node view model. Stays null until the first call to GetAllNodes with a
      /// model, and again after ClearAll.
      /// </summary>
      static ObservableCollection<WSNViewModel> WSNNodes;
      /// <summary>
      /// Captured once on the first GetAllNodes call. Add, remove and the edit setters set its
      /// pending flags, so they need that call to have run first.
      /// </summary>
      static GatewayViewModel GatewayVM;
      static object SyncObj = new object();
      private int _nodeTypeValue;
      ushort _nodeType;
      string _serialNumber;
      short _id;
      ulong _lastPacketTimestamp;
      short _batteryVoltageState;
      byte _batteryVoltagePercent;
      float _batteryVoltage;
      short _powerSource;
      byte _linkQualityState;
      byte _linkQualityPercent;
      short _networkMode;
      string _firmwareVersion;
      short _firmwareUpdateState;
      byte _firmwareUpdatePercentComplete;
      string _nextFirmwareVersion;
      short _viDeployed;
      ulong _errorCode;
      static bool _isRemoving = false;
      #endregion Fields

      /// <summary>
      /// While true, the SerialNumber and Id setters do nothing at all: no validation, no store, no
      /// change notification.
      /// </summary>
      public static bool isRemoving
      {
         get { return _isRemoving; }
         set { _isRemoving = value; }
      }
      #region Static methods

      /// <summary>
      /// Returns an observable collection of all nodes in the gateway config
      /// </summary>
      public static ObservableCollection<WSNViewModel> GetAllNodes()
      {
         return WSNNodes;
      }

      /// <summary>
      /// Creates the WSNNodes collection from the gateway config and returns it.
      /// </summary>
      /// <param name="model">The gateway config to construct the collection from, must be non-null</param>
      /// <param name="gatewayViewModel">The gateway view model, must be non-null</param>
      /// <returns>The complete collection of gateway config nodes and their properties</returns>
      /// <exception cref="ArgumentNullException">If model or gatewayViewModel is null</exception>
      [CLSCompliant(false)]
      public static ObservableCollection<WSNViewModel> GetAllNodes(GatewayConfig model, GatewayViewModel gatewayViewModel)
      {
         // Both arguments are checked even on later calls, when they are otherwise ignored.
         if (model == null || gatewayViewModel == null)
         {
            throw new ArgumentNullException(StringLibrary.AttemptToConstructObjectWithNullModelExceptionText);
         }

         // Double-checked initialization. Only the first non-null call builds the collection.
         // Later calls return the existing collection even if they pass a different model or
         // gateway view model.
         if (WSNNodes == null)
         {
            lock (SyncObj)
            {
               if (WSNNodes == null)
               {
                  // we are here because this is the inital (first) call to this function
                  GatewayVM = gatewayViewModel;
                  // Filled before it is published, so a caller that skips the lock never sees
                  // a partly filled collection.
                  ObservableCollection<WSNViewModel> nodes = new ObservableCollection<WSNViewModel>();
                  foreach (GatewayConfigNode node in model.Nodes)
                  {
                     nodes.Add(new WSNViewModel(node));
                  }
                  WSNNodes = nodes;
               }
            }
         }
         return WSNNodes;
      }

      /// <summary>
      /// Clears WSNNodes and releases the collection.
      /// </summary>
      public static void ClearAll()
      {
         // After this call, GetAllNodes rebuilds from whatever model it is given next. GatewayVM
         // keeps the old gateway view model until then.
         lock (SyncObj)
         {
            if (WSNNodes != null)
            {
               WSNNodes.Clear();
               WSNNodes = null;
            }
         }
      }

      static void AddNodeInternal(WSNViewModel node)
      {
         if (node == null)
         {
            throw new ArgumentNullException(StringLibrary.AttemptToAddNullObjectToCollectionExceptionText);
         }
         lock (SyncObj)
         {
            if (WSNNodes == null)
            {
               throw new InvalidOperationException(StringLibrary.PreconditionsNotMetExceptionText);
            }
            // The collection holds at most 50 nodes, matching the 1..50 ID range. Adding the 51st
            // node throws, and nothing is added.
            if (WSNNodes.Count == 50)
            {
               throw new OverflowException(StringLibrary.MaximumNodesErrorText);
            }
            WSNNodes.Add(node);
         }
      }
      /// <summary>
      /// Adds a node to the collection.  Precondition:  WSNNodes != null
      /// </summary>
      /// <param name="node">Must be non-null</param>
      /// <exception cref="InvalidOperationException">If collection has not been initialized</exception>
      /// <exception cref="ArgumentNullException">If node is null</exception>
      public static void AddNode(WSNViewModel node)
      {
         if (node == null)
         {
            throw new ArgumentNullException(StringLibrary.AttemptToAddNullObjectToCollectionExceptionText);
         }
         AddNodeInternal(node);
         // Only the public Add and Remove mark the gateway as modified. The Internal variants
         // change the collection without setting the flag.
         GatewayVM.ValidChangesPending = true;    // *****gateway modified!
      }

      /// <summary>
      /// Removing a node that isn't in the collection is silently ignored, since
      /// ObservableCollection.Remove returns false.
      /// </summary>
      public static void RemoveNodeInternal(WSNViewModel node)
      {
         if (node == null)
         {
            throw new ArgumentNullException(StringLibrary.AttemptToRemoveNullObjectFromCollectionExceptionText);
         }

         lock (SyncObj)
         {
            if (WSNNodes == null)
            {
               throw new InvalidOperationException(StringLibrary.PreconditionsNotMetExceptionText);
            }
            WSNNodes.Remove(node);
         }
      }

      /// <summary>
      /// Removes a node from the collection.  Precondition:  WSNNodes != null
      /// </summary>
      /// <exception cref="InvalidOperationException">If collection has not been initialized</exception>
      /// <exception cref="ArgumentNullException">If node is null</exception>
      /// <param name="node">Must be non-null</param>
      public static void RemoveNode(WSNViewModel node)
      {
         if (node == null)
         {
            throw new ArgumentNullException(StringLibrary.AttemptToRemoveNullObjectFromCollectionExceptionText);
         }
         RemoveNodeInternal(node);
         GatewayVM.ValidChangesPending = true;
      }

      /// <summary>
      /// Searches for specifed node by SerialNumber
      /// </summary>
      /// <returns>Returns the node with the specified serial number or null if node not found</returns>
      public static WSNViewModel FindNode(string serialNumber)
      {
         int i = 0;
         WSNViewModel node = null;
         lock (SyncObj)
         {
            if (WSNNodes != null)
            {
               // Stops at the first match, so if duplicates ever exist, the earliest one wins. The
               // comparison is ordinal and case-sensitive.
               for (; i < WSNNodes.Count && node == null; i++)
               {
                  if (WSNNodes[i].SerialNumber == serialNumber)
                  {
                     node = WSNNodes[i];
                  }
               }
            }
         }
         return node;
      }

      /// <summary>
      /// Searches for specified node by id
      /// </summary>
      /// <returns>Returns the node with the specified id or null if node not found</returns>
      public static WSNViewModel FindNode(short id)
      {
         // Same first-match search as the serial number overload, keyed on Id.
         int i = 0;
         WSNViewModel node = null;
         lock (SyncObj)
         {
            if (WSNNodes != null)
            {
               for (; i < WSNNodes.Count && node == null; i++)
               {
                  if (WSNNodes[i].Id == id)
                  {
                     node = WSNNodes[i];
                  }
               }
            }
         }
         return node;
      }

      /// <summary>
      /// Returns the number of nodes in the gateway config
      /// </summary>
      public static int NodeCount
      {
         get
         {
            int result;
            lock (SyncObj)
            {
               if (WSNNodes == null)
               {
                  result = 0;
               }
               else
               {
                  result = WSNNodes.Count;
               }
            }
            return result;
         }
      }
      #endregion Static methods

      #region Constructors

      /// <summary>
      /// Gateway node view model constructor
      /// </summary>
      /// <exception cref="ArgumentNullException">Model cannot be null</exception>
      /// <param name="ni">the node model</param>
      public WSNViewModel(GatewayConfigNode ni)
      {
         // Throw if one of the null exception conditions is met
         if (ni == null)
         {
            throw new ArgumentNullException(StringLibrary.AttemptToConstructObjectWithNullModelExceptionText);
         }

         // ModuleCode is parsed as hex. A malformed or empty code throws here, and a value above
         // 0xFFFF throws OverflowException.
         _nodeType = ushort.Parse(ni.ModuleCode, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
         _serialNumber = ni.SerialNumber;
         _id = ni.ID;

         _lastPacketTimestamp = ni.LastPacketTimestamp;
         _batteryVoltageState = ni.BatteryVoltageState;
         _powerSource = ni.ExternalPower;
         _linkQualityState = ni.LinkQualityState;
         _linkQualityPercent = ni.LinkQualityPercent;
         _networkMode = ni.NetworkMode;
         _firmwareUpdateState = ni.FirmwareUpdateState;
         _firmwareUpdatePercentComplete = ni.FirmwareUpdatePercentComplete;
         _firmwareVersion = ni.CurrentFirmwareVersion;
         _nextFirmwareVersion = ni.NextFirmwareVersion;
         _batteryVoltagePercent = ni.BatteryVoltagePercent;
         _batteryVoltage = ni.BatteryVoltage;
         _viDeployed = ni.VIDeployed;
         _errorCode = ni.ErrorCode;
         // This must come after _nodeType is set, because the index is looked up from NodeType.
         _nodeTypeValue = ValidNodeTypesViewModel.FindNodeTypeIndex(this.NodeType);
      }

      /// <summary>
      /// This is a hint for the next default ID, not a reservation. The Id setter and both
      /// constructors overwrite it.
      /// </summary>
      static short NextID = 1;

      /// <summary>
      /// Creates a new gateway node with default values
      /// </summary>
      public WSNViewModel()
      {
         // This goes through the setter, so it raises PropertyChanged before any handler can be
         // attached. It does not mark the gateway modified.
         this.NodeType = ValidNodeTypesViewModel.GetValidNodeTypes()[0].NodeType;

         // Start from the default serial number unless there's already one in the list with that SerialNumber.
         string defaultSerialNumber = StringLibrary.DefaultNodeSerialNumber;
         short id = NextID;
         if (WSNNodes != null)
         {
            // Increments the default serial number as hex until it is unused. For example, with
            // 00A00F taken, the next try is 00A010. The candidates keep the default's width, so
            // each one stays a valid 6 to 8 digit serial number.
            while (FindNode(defaultSerialNumber) != null)
            {
               uint count = uint.Parse(defaultSerialNumber, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
               count++;
               defaultSerialNumber = count.ToString("X" + defaultSerialNumber.Length, CultureInfo.InvariantCulture);
            }
            // Use the next ID unless there's already one in the list with that ID. With all 50
            // IDs taken there is none to find, and AddNode refuses the node.
            if(id > 50)
            {
               id = 1;
            }
            while (FindNode(id) != null && WSNNodes.Count < 50)
            {
               id++;
               if(id > 50)
               {
                  id = 1;
               }
            }
         }

         _serialNumber = defaultSerialNumber;
         _id = id;
         // For example, an ID of 50 leaves NextID at 51, which the wrap check above resets to 1 on
         // the next construction.
         NextID = (short)(id+1);
         
         // A value of -1 marks fields that no status report has filled in yet. The converter does
         // not match -1 in FirmwareUpdateState, so it shows empty text.
         _lastPacketTimestamp = 0;
         _batteryVoltageState = -1;
         _batteryVoltage = 0;
         _batteryVoltagePercent = 0;
         _powerSource = -1;
         _linkQualityState = 0;
         _linkQualityPercent = 0;
         _networkMode = -1;
         _firmwareVersion = String.Empty;
         _firmwareUpdatePercentComplete = 0;
         _firmwareUpdateState = -1;
         _nextFirmwareVersion = String.Empty;
         _errorCode = 0;
      }

      #endregion Constructors

      #region Properties 
      public int NodeTypeValue
      {
         get
         {
            return _nodeTypeValue;
         }
         // The value must be a valid index into GetValidNodeTypes(), or the indexer throws after
         // _nodeTypeValue has already been changed.
         set
         {
            if (_nodeTypeValue != value)
            {
               _nodeTypeValue = value;
               ObservableCollection<ValidNodeTypesViewModel> validNodeTypes = ValidNodeTypesViewModel.GetValidNodeTypes();
               this.NodeType = validNodeTypes[_nodeTypeValue].NodeType;
               OnPropertyChanged("NodeTypeValue");
               GatewayVM.ValidChangesPending = true;
            }
         }
      }

      public ushort NodeType
      {
         get
         {
            return _nodeType;
         }
         set
         {
            _nodeType = value;
            OnPropertyChanged("NodeType");
         }
      }

      public String SerialNumber
      {
         get
         {
            return _serialNumber;
         }
         set
         {
            String s = value;
            // A null value throws NullReferenceException here. The match check below treats an
            // empty string as invalid.
            s = s.ToUpper(); //Force Serial Number to be caps
            if(!_isRemoving)
            {
               // The pattern is unanchored, so a string is only accepted when the whole of it is
               // the first match. In practice that means 6 to 8 hex digits: "1234567" passes,
               // while "12345" and "123456789" are rejected.
               Match match = Regex.Match(s, "[a-fA-F0-9]{6,8}");
               if (match.ToString() != s || s.Length == 0)
               {
                  throw new InvalidSerialNumberException(StringLibrary.InvalidSerialNumberText);
               }

               // Re-assigning the node's own serial number is allowed. Only a collision with
               // another node is rejected.
               if (s != _serialNumber && FindNode(s) != null)
               {
                  throw new InvalidSerialNumberException(StringLibrary.DuplicateSerialNumberErrorText);
               }

               _serialNumber = s;
               OnPropertyChanged("SerialNumber");
               GatewayVM.ValidChangesPending = true;
            }
            
         }
      }

      public short Id
      {
         get
         {
            return _id;
         }
         set
         {
            if(!_isRemoving)
            {
               if (value < 1 || value > 50)
               {
                  throw new InvalidIdException(StringLibrary.InvalidIDMessageText);
               }

               if (value != _id && FindNode(value) != null)
               {
                  throw new InvalidIdException(StringLibrary.DuplicateIDErrorText);
               }

               _id = value;
               // The next default ID follows the last ID a user typed. For example, setting 7
               // makes the next new node try 8 first.
               NextID = (short)(value + 1);
               OnPropertyChanged("Id");
               GatewayVM.ValidChangesPending = true;
            }
         }
      }

      public ulong LastPacketTimestamp
      {
         get 
         { 
            return _lastPacketTimestamp;
         }
         private set
         {
            _lastPacketTimestamp = value;
            OnPropertyChanged("LastPacketTimestamp");
         }
      }

      public short BatteryVoltageState
      {
         get 
         { 
            return _batteryVoltageState;
         }
         private set
         {
            _batteryVoltageState = value;
            OnPropertyChanged("BatteryVoltageState");
         }
      }

      public byte BatteryVoltagePercent
      {
         get
         {
            return _batteryVoltagePercent;
         }
         private set
         {
            _batteryVoltagePercent = value;
            OnPropertyChanged("BatteryVoltagePercent");
         }
      }

      public float BatteryVoltage
      {
         get
         {
            return _batteryVoltage;
         }
         private set
         {
            _batteryVoltage = value;
            OnPropertyChanged("BatteryVoltage");
         }
      }

      public short PowerSource
      {
         get 
         { 
            return _powerSource;
         }
         private set
         {
            _powerSource = value;
            OnPropertyChanged("PowerSource");
         }
      }

      public byte LinkQualityState
      {
         get 
         { 
            return _linkQualityState;
         }
         private set
         {
            _linkQualityState = value;
            OnPropertyChanged("LinkQualityState");
         }
      }

      public byte LinkQualityPercent
      {
         get
         {
            return _linkQualityPercent;
         }
         private set
         {
            _linkQualityPercent = value;
            OnPropertyChanged("LinkQualityPercent");
         }
      }

      public short NetworkMode
      {
         get 
         { 
            return _networkMode;
         }
         set
         {
            // The setter only acts on an actual change. It sets a flag separate from
            // ValidChangesPending, so role changes are tracked apart from other edits.
            if (_networkMode != value)
            {
               _networkMode = value;
               OnPropertyChanged("NetworkMode");
               GatewayVM.NetworkModeChangesPending = true;
            }
         }
      }

      public string FirmwareVersion
      {
         get
         {
            return _firmwareVersion;
         }
         private set
         {
            _firmwareVersion = value;
            OnPropertyChanged("FirmwareVersion");
         }
      }

      public short FirmwareUpdateState
      {
         get
         {
            return _firmwareUpdateState;
         }
         set
         {
            _firmwareUpdateState = value;
            OnPropertyChanged("FirmwareUpdateState");
         }
      }

      public byte FirmwareUpdatePercentComplete
      {
         get
         {
            return _firmwareUpdatePercentComplete;
         }
         set
         {
            _firmwareUpdatePercentComplete = value;
            OnPropertyChanged("FirmwareUpdatePercentComplete");
         }
      }

      public string NextFirmwareVersion
      {
         get
         {
            return _nextFirmwareVersion;
         }
         set
         {
            _nextFirmwareVersion = value;
            OnPropertyChanged("NextFirmwareVersion");
         }
      }

      public short VIDeployed
      {
         get
         {
            return _viDeployed;
         }
         set
         {
            _viDeployed = value;
            OnPropertyChanged("VIDeployed");
         }
      }

      public ulong ErrorCode
      {
         get
         {
            return _errorCode;
         }
         set
         {
            _errorCode = value;
            OnPropertyChanged("ErrorCode");
         }
      }

      #endregion Properties

      #region INotifyPropertyChanged Members

      protected virtual void OnPropertyChanged(String prop)
      {
         if (PropertyChanged != null)
         {
            PropertyChanged(this, new PropertyChangedEventArgs(prop));
         }
      }

      public event PropertyChangedEventHandler PropertyChanged;

      #endregion

   }
}
