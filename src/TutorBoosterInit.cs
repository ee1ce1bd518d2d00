/*
 * Tutorial step that moves the named booster into the tutorial body with a tutorial count of one
 * and an enabled collider, hides the Ok button and points the hand animation at the booster.
 * Clicks reach OnClick through a delegate added to the booster's button. Only a click on the
 * booster itself returns it to its old parent, disables its collider, removes the delegate and
 * closes the tutorial with OpenNext set.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Tutors/TutorBoosterInit")]
public class TutorBoosterInit : TutorMessage
{
    protected string boosterName;
    EventDelegate _click;

    PartBooster _booster;

    Transform _boosterParent;

    protected override void Init()
    {
        Name = "TutorMessage";
        base.Init();
        var list = GameObject.Find("WindowGame").GetComponentsInChildren<PartBooster>();
        // Kept in a field so the same delegate instance can later be removed from onClick.
        _click = new EventDelegate(OnClick);
        foreach (var booster in list)
        {
            if (booster.name != boosterName)
                continue;

            _booster = booster;
            _boosterParent = _booster.transform.parent;
            _booster.transform.parent = Body.transform;
            _booster.gameObject.SetActive(false);
            _booster.TutorCount = 1;
            _booster.UpdateItem(_booster.Id);
            _booster.gameObject.SetActive(true);
            _booster.GetComponent<UIButton>().onClick.Add(_click);
            _booster.GetComponent<Collider>().enabled = true;
            _booster.transform.localScale = _boosterParent.localScale;
            _booster.transform.GetChild(0).localScale = Vector3.one;
            break;
        }
    }
    public override void Show()
    {
        base.Show();
        Buttons["Ok"].gameObject.SetActive(false);
    }

    protected override void Open()
    {
        base.Open();
        _hand.SetLinePoints(_booster.transform.localPosition);
        _hand.Play();
    }

    protected override void OnClick()
    {
        if (UIButton.current.name != _booster.name)
            return;

        _booster.transform.parent = _boosterParent;
        _booster.gameObject.SetActive(false);
        _booster.gameObject.SetActive(true);
        _booster.GetComponent<Collider>().enabled = false;
        _booster.transform.localScale = Vector3.one;
        _booster.transform.GetChild(0).localScale = Vector3.one;

        UIButton.current.onClick.Remove(_click);
        OpenNext = true;
        TutorController.Hide();
    }
}
