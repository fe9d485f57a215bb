/// <summary>
/// Declares an empty interface, so a type that implements it takes on no members.
/// </summary>
public interface IStresser
{
}
