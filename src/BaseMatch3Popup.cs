using UnityEngine;

/// <summary>
/// A Unity UI screen kept by a navigation controller: shown by activating its object, closed by
/// deactivating it.
/// </summary>
public class BaseMatch3Popup : MonoBehaviour, IMatch3Popup
{
    public virtual void Show(params object[] options)
    {
        gameObject.SetActive(true);
    }

    public virtual void Close()
    {
        gameObject.SetActive(false);
    }

    public virtual void OnTop()
    {
    }
}
