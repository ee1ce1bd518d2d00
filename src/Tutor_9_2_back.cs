/*
 * Runs the booster use step for Mixer, named by its enum number.
 */
using UnityEngine;

[AddComponentMenu("Tutors/Tutor_9_2")]
public class Tutor_9_2_back : TutorBoosterComplete
{
    protected override void Init()
    {
        boosterName = ((int)Boosters.Mixer).ToString();
        base.Init();
    }
}
