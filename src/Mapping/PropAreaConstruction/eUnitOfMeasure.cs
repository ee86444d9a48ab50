namespace meldefen.Mapping.PropAreaConstruction
{
    /// <summary> Each side is indentical means that distance = 1 unit. </summary>
    public enum eUnitOfMeasure
    {
        /// <summary>
        /// Each member scales by ten over the previous one.
        /// </summary>
        OneMeter, //1 unit == 1 
        TenMeters, //1 unit == 10
        HundredMeters, //1 unit == 100
        ThousandMeters, //1 unit = 1000
    }
}
