/*
 * Tutorial step that moves the named booster from the game window into the tutorial body, showing
 * it with a tutorial count of zero and its collider off, then waits for a touch on a candy cell
 * listed in the tutorial data. Opening switches touch handling to the booster tutorial state. A
 * valid touch hides the hint, fires the booster at that cell and closes the tutorial with OpenNext
 * set. Hide puts the booster back under its old parent.
 */
using UnityEngine;

[AddComponentMenu("Tutors/TutorBoosterComplete")]
public class TutorBoosterComplete : TutorMessage
{
    /// <summary>
    /// Matched against PartBooster object names, so subclasses must set it before calling base
    /// Init.
    /// </summary>
    protected string boosterName;
    
    PartBooster _booster;

    Transform _boosterParent;

    protected override void Init()
    {
        Name = "TutorMessage";
        base.Init();
        var list = GameObject.Find("WindowGame").GetComponentsInChildren<PartBooster>();
        foreach (var booster in list)
        {
            if (booster.name != boosterName)
                continue;

            _booster = booster;
            _boosterParent = _booster.transform.parent;
            _booster.transform.parent = Body.transform;
            _booster.gameObject.SetActive(false);
            _booster.TutorCount = 0;
            _booster.UpdateItem(_booster.Id);
            _booster.gameObject.SetActive(true);
            _booster.GetComponent<Collider>().enabled = false;
            // Copies the old parent's scale so the booster keeps its size after being reparented.
            _booster.transform.localScale = _boosterParent.localScale;
            _booster.transform.GetChild(0).localScale = Vector3.one;
            break;
        }
    }

    protected override void Open()
    {
        base.Open();
        TouchControl.Instance.State = TouchControl.StateType.TutorBooster;
    }

    protected override void OnUpdate()
    {
        var info = TouchControl.Instance.Processing(TouchContolType.Candy);
        if (info == null)
            return;

        // Touches on cells with no candy view, or on cells outside the tutorial's candy list, are
        // ignored.
        if (!TouchControl.Instance.ContainsItem(info.FieldIndex) || !TutorController.Data.Candies.Contains(info.FieldIndex))
            return;

        EventsBus.Publish(new HideHintEvent());
        _booster.PublishEvent(info.FieldIndex);

        OpenNext = true;
        TutorController.Hide();
    }

    public override void Hide()
    {
        _booster.transform.parent = _boosterParent;
        _booster.gameObject.SetActive(false);
        _booster.gameObject.SetActive(true);
        _booster.transform.localScale = Vector3.one;
        _booster.transform.GetChild(0).localScale = Vector3.one;
        
        base.Hide();
    }
}
