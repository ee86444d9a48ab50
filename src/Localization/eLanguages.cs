/*
 * Lists eleven language options, valued 0 through 10 in declaration order.
 */
namespace meldefen.Localization
{
    public enum eLanguages
    {
        English,
        French,
        Italian,
        German,
        Spainish_EU,
        Russian,
        Polish,
        Chinese,
        Portuguese,
        PortugueseBR,
        Czech,
    }
}
