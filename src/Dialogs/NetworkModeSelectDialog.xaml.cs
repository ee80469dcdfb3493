namespace NationalInstruments.WSN.Dialogs
{
   using System.Windows;
   using System.Windows.Controls;

   public partial class NetworkModeSelectDialog : ChildWindow
   {
      public short NetworkMode
      {
         get;
         private set;
      }
      public NetworkModeSelectDialog()
      {
         InitializeComponent();
      }

      private void OKButtonClick(object sender, RoutedEventArgs e)
      {
         this.CloseDialogWithOK();
      }

      private void CancelButtonClick(object sender, RoutedEventArgs e)
      {
         DialogResult = false;
      }

      /// <summary>
      /// Performs all necessary steps to close the dialog window when the user indicates they are done with the process.
      /// </summary>
      private void CloseDialogWithOK()
      {
         // The selected index is stored as the mode value, not the selected item's Value. This is
         // only correct while the list order matches the enum values. With nothing selected, the
         // index is -1.
         this.NetworkMode = (short)_mainCB.SelectedIndex;
         DialogResult = true;
      }
   }
}
