/// <summary>
/// Popup shown with untyped options, closed on request and notified when it comes back on top.
/// </summary>
public interface IMatch3Popup
{
    void Show(params object[] options);
    void Close();
    void OnTop();
}
