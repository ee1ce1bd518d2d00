/// <summary>
/// Object that can be displayed on screen and hidden
/// </summary>
public interface IWidget
{

    void Show();
    void Hide();
    void Destroy();

    /// <summary>
    /// Handles the device back button while the widget is shown.
    /// </summary>
    void OnBackAction();
}
