namespace DORVIBEX.APP.PRIVOTIA.Models
{
    /// <summary>
    /// One row of the select-item list: the id sent back when it is tapped, its text and icon glyph.
    /// </summary>
    public class SelectItem
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string VectorIcon { get; set; }
    }
}
