namespace NoScriptEd.Controls {
    /// <summary>
    /// How ScriptPane.AlignSelection lines the selected boxes up on the reference box.
    /// </summary>
    internal enum NSBoxAlign {
        Top,
        Left,
        Center,
        Middle
    }
}
