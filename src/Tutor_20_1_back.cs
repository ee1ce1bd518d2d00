/*
 * On opening, adds each cell of the column holding a fruit candy to the tutorial candies, then
 * opens; OnUpdate does nothing. The last fruit visited picks the column, and with no fruit it
 * stays at column 0.
 */
using UnityEngine;

[AddComponentMenu("Tutors/Tutor_20_1")]
public class Tutor_20_1_back : TutorMessage
{
    int _x = 0;

    protected override void Init()
    {
        Name = "TutorMessage";
        base.Init();
    }

    protected override void Open()
    {
        FieldView.CandyViews.ForEach(FindFruit);

        for (int i = 0; i < FieldView.CandyViews.Height; i++)
        {
            TutorController.Data.Candies.Add(new Index2D(_x, i));
        }

        base.Open();
    }

    protected override void OnUpdate()
    {
        
    }

    private void FindFruit(int x, int y, ICandyView view)
    {
        if (view == null || !(view is FruitCandyView))
            return;

        _x = x;
    }
}
