/// <summary>
/// Implement this optional class to control the outro camera that appears when going out of range of a check point.
/// </summary>
public class OutroCam : FoxBase
{
    /// <summary>
    /// the view settings of the outro camera
    /// </summary>
    public OutroCamView View;
}
