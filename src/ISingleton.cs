/// <summary>
/// Declares a contract with one member, Clear, which takes no arguments and returns nothing.
/// </summary>
public interface ISingleton
{
    void Clear();
}
