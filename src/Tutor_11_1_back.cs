/*
 * Runs the booster click step for Hive, named by its enum number.
 */
using UnityEngine;
 

[AddComponentMenu("Tutors/Tutor_11_1")]
public class Tutor_11_1_back : TutorBoosterInit
{
    protected override void Init()
    {
        boosterName = ((int)Boosters.Hive).ToString();
        base.Init();
    }
}
