namespace NationalInstruments.WSN
{
    /// <summary>
    /// Provides access to string resources.
    /// </summary>
    public class LocalizedStrings
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LocalizedStrings"/> class.
        /// </summary>
        public LocalizedStrings()
        { }

        /// <summary>
        /// A single static StringLibrary is shared by every LocalizedStrings instance, so all XAML
        /// references to it read the same object.
        /// </summary>
        private static StringLibrary stringLibrary = new StringLibrary();

        /// <summary>
        /// Gets the StringLibrary.
        /// </summary>
        public StringLibrary StringLibrary
        {
          get
          {
            return stringLibrary;
          }
        }
    }
}
