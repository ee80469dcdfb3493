/*
 * Lists the network modes a node can take, each pairing display text with the short value cast
 * from PlatformSpecificNetworkMode.
 */
namespace NationalInstruments.WSN.ViewModels
{
   using System.Collections.ObjectModel;

   public class NetworkMode
   {
      public string Name
      {
         get;
         set;
      }

      public short Value
      {
         get;
         set;
      }

      public NetworkMode(string name, short value)
      {
         Name = name;
         Value = value;
      }
   }

   public class NetworkModesCollection : ObservableCollection<NetworkMode>
   {
      public NetworkModesCollection()
      {
         // Each new collection fills itself with the end node mode first, then the mesh router
         // mode.
         this.Add(new NetworkMode(StringLibrary.EndNodeNetworkModeText, (short)PlatformSpecificNetworkMode.EndNode));
         this.Add(new NetworkMode(StringLibrary.MeshRouterNetworkModeText, (short)PlatformSpecificNetworkMode.MeshRouter));
      }
   }
}
