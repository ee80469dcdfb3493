namespace NationalInstruments.WSN
{
    /// <summary>
    /// Whether a grid cell is being edited, and the header text of its column.
    /// </summary>
    public class EditingModeArgs
    {
        public bool IsEditing { get; set; }

        public string EditingColumnName { get; set; }
    }
}
