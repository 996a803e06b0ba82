/// <summary>
/// Holds one award record's id, name, image URL and award type as plain settable properties.
/// </summary>
public class Award {
    public int id { get; set; }
    public string name { get; set; }
    public string imgurl { get; set; }
    public int awardtype { get; set; }
}
