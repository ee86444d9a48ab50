namespace meldefen.Regiments.UserActions
{
    /// <summary>
    /// Mouse button indices as Input.GetMouseButton and its Down/Up variants take them.
    /// </summary>
    public enum MouseButton
    {
        Left = 0,
        Right = 1,
        Middle = 2,
    }
}
