/*
 * Describes one adjustment of a given type: a value and the operation applying it, with Multiply
 * as the default when no operation is given; the properties are read-only outside the class.
 */
using meldefen.Regiments;

public class Modifier
{
    public eModifierType type { get; private set; }
    public eModifierOperation op { get; private set; }
    public float value { get; private set; }

    public Modifier(eModifierType type, float value)
    {
        this.type = type;
        this.value = value;
        op = eModifierOperation.Multiply;
    }

    public Modifier(eModifierType type, eModifierOperation op, float value)
    {
        this.type = type;
        this.value = value;
        this.op = op;
    }
}
