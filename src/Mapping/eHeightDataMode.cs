/*
 * Lists three modes for combining height data: Add, Min and Max.
 */
namespace meldefen.Mapping
{
    public enum eHeightDataMode
    {
        Add,
        Min,
        Max,
    }
}
