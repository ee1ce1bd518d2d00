/*
 * Gum layer cell view whose index sets its sprite, extra depth and removal sound.
 */
using UnityEngine;

public class GumCellView : BaseCellView {
    private const float DepthPerChield = 0.1f;

    public int ChieldIndex;

    public void InitGumView(int chieldIndex) {
        ChieldIndex = chieldIndex;
        // Depth grows by 0.1 per index on each call, on top of the serialized value. For example,
        // index 3 adds 0.3.
        _deltaDeltaDepth += DepthPerChield*chieldIndex;
        GetComponent<tk2dSprite>().SetSprite("Gum0" + chieldIndex);
    }

    public override void Destroy() {
        GameSoundsManager.PlayRemoveGumEffect(ChieldIndex);
        
        // Index 4 plays its destroy animation and waits GumRemoveTimeout before the particles and
        // base destroy. Other indices burst and are destroyed at once.
        if (ChieldIndex == 4) {
            animation.Play("GumDestroyAnimation");
            TaskManager.Instance.AddTask(new GameFieldActionTask(delegate {
                EffectsManager.PlayEffect("MaskDestroyParticles", transform.position - new Vector3(0, 0, 1));
                base.Destroy();
            }), FieldSettings.GumRemoveTimeout);
        }
        else {
            EffectsManager.PlayEffect("MaskExplodeParticles", transform.position - new Vector3(0, 0, 1));
            base.Destroy();
        }
    }
}
