// Stand-in for the outside DrawToolsLib drawing library: the tools a DrawingCanvas can use.
namespace DrawToolsLib
{
    public enum ToolType
    {
        // Selects the graphic under the mouse and drags it.
        Pointer,
        // The same tool as Pointer: ContrastView resets to Pointer, LcrAnalysisViewModel tests SelectableCursor.
        SelectableCursor = Pointer,
        // Places a cross marker; the drag moves it until the button is released.
        Cross,
        // Draws a rectangle from the press point to the release point.
        Rectangle
    }
}
