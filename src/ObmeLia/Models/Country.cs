namespace ObmeLia.Models;

public class Country
{
    public string Name { get; set; }  // e.g., "Canada"
    public string Code { get; set; }  // e.g., "CA"
}
