namespace NationalInstruments.WSN.ViewModels
{
   using System.Collections.ObjectModel;

   /// <summary>
   /// The Zigbee channels a gateway can use, from StartingChannel to EndingChannel inclusive.
   /// </summary>
   public class ZigbeeChannelsCollection : ObservableCollection<byte>
   {
      public const byte StartingChannel = 11;

      public const byte EndingChannel = 26;

      public ZigbeeChannelsCollection()
      {
         for (int channel = StartingChannel; channel <= EndingChannel; channel++)
         {
            this.Add((byte)channel);
         }
      }
   }
}
