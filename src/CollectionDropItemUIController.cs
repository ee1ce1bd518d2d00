/*
 * Plays a one-time pickup effect: it stops the Animation, uses DOTween to scale to GrabScale and
 * fade the Image out over GrabTime, stops clicks, and destroys the object just after the tweens
 * end.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CollectionDropItemUIController : MonoBehaviour
{
    public float GrabTime = 0.5f;
    public Vector3 GrabScale = new Vector3(2.0f, 2.0f, 2.0f);

    private bool _grabbed;
    
    public void Grab() {
        if (_grabbed) {
            return;
        }
        _grabbed = true;

        GetComponent<Animation>().Stop();
        GetComponent<RectTransform>().DOScale(GrabScale, GrabTime);
        Image img = GetComponent<Image>();
        img.DOFade(0.0f, GrabTime);
        img.raycastTarget = false;
        Destroy(GetComponent<Button>());
        Destroy(gameObject, GrabTime + 0.01f);
    }
}
