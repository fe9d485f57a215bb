/// <summary>
/// Basic serializable format. 
/// </summary>
public interface ISerializableBasic
{
    /// <summary>
    /// Pairs a string export with the matching string import.
    /// </summary>
    string Serialize();
    void Deserialize(string data);
}
