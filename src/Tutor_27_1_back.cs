/*
 * Shows the standard tutorial message and reports itself as pausable through IsPausable.
 */
using UnityEngine;

[AddComponentMenu("Tutors/Tutor_27_1")]
public class Tutor_27_1_back : TutorMessage
{
    protected override void Init()
    {
        Name = "TutorMessage";
        base.Init();
    }

    protected override bool IsPausable
    {
        get
        {
            return true;
        }
    }
}
