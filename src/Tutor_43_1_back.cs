/*
 * On opening, adds the cell at y + 1 from each portal entry to the tutorial candies before the
 * base opening runs. OnUpdate is left empty.
 */
using UnityEngine;

[AddComponentMenu("Tutors/Tutor_43_1")]
public class Tutor_43_1_back : TutorMessage
{
    protected override void Init()
    {
        Name = "TutorMessage";
        base.Init();
    }

    protected override void Open()
    {
        foreach (var portalMetadata in AppModel.LevelModel.Metadata.Portals)
        {
            var metadata = portalMetadata;
            TutorController.Data.Candies.Add(new Index2D(metadata.Entry.x, metadata.Entry.y + 1));
        }
        base.Open();
    }

    protected override void OnUpdate()
    {
        
    }
}
