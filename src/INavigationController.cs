/// <summary>
/// Opens popups by type, with a solo flag and options, and closes the top popup or one of a given
/// type.
/// </summary>
public interface INavigationController
{
    void ShowPopup<T>(bool solo = false, params object[] options) where T : IMatch3Popup;
    void CloseTop();
    void CloseSpecific<T>() where T : IMatch3Popup;
}
