/// <summary>
/// Exposes one readable and writable blend value for any implementing object.
/// </summary>
public interface IBlendable
{
    public float blendValue { get; set; }
}
