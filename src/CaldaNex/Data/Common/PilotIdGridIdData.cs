namespace CaldaNex.Data.Common
{
    /// <summary>
    /// A pilot and the grid whose positions are asked for it; gridID -1 asks for the pilot's own
    /// grid.
    /// </summary>
    public class PilotIdGridIdData
    {
        public int pilotID { get; set; }
        public int gridID { get; set; }
    }
}
