// Compile-only stand-in for the Silverlight 5 keyboard types (System.Windows.Input) that src/
// uses, for the build here.
namespace System.Windows.Input
{
    public enum Key
    {
        Back, Tab, Enter, Escape, End, Home, Left, Right, Delete,
        D0, D1, D2, D3, D4, D5, D6, D7, D8, D9,
        A, B, C, D, E, F, R, S,
        NumPad0, NumPad1, NumPad2, NumPad3, NumPad4, NumPad5, NumPad6, NumPad7, NumPad8, NumPad9
    }

    [Flags]
    public enum ModifierKeys
    {
        None = 0,
        Control = 2,
        Shift = 4
    }

    public class KeyEventArgs : RoutedEventArgs
    {
        public Key Key { get; private set; }

        public bool Handled { get; set; }
    }

    public delegate void KeyEventHandler(object sender, KeyEventArgs e);

    public static class Keyboard
    {
        /// <summary>
        /// Always None here; Silverlight reports the modifier keys currently held down.
        /// </summary>
        public static ModifierKeys Modifiers
        {
            get { return ModifierKeys.None; }
        }
    }
}
