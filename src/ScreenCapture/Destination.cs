namespace ScreenCapture {
    /// <summary>
    /// Where a capture goes.
    /// </summary>
    public enum Destination {
        Clipboard,
        File
    }
}
