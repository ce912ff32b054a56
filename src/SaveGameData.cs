/// <summary>
/// An empty class with no fields or methods, holding no data.
/// </summary>
public class SaveGameData
{
}
