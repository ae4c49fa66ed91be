namespace ConnectionTile
{
    /// <summary>
    /// A color of the ColorList in CreateTile
    /// </summary>
    public class TileColor
    {
        /// <summary>
        /// Display name of the colour in the list.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Colour value that goes with Name.
        /// </summary>
        public string ColorCode { get; set; }
    }
}
