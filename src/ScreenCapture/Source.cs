namespace ScreenCapture {
    /// <summary>
    /// What a capture takes: the whole screen, a window, a dragged rectangle or a lasso stroke.
    /// </summary>
    public enum Source {
        Screen,
        Window,
        Rectangle,
        Stroke
    }
}
