/*
 * Declares a tk2d hook that forces a rebuild of objects using a given sprite collection. It also
 * declares the global cell view contract, which stacks child views keyed by cell or by cell type
 * and exposes a depth offset.
 */
using UnityEngine;

namespace tk2dRuntime
{
    public interface ISpriteCollectionForceBuild
    {
        bool UsesSpriteCollection(tk2dSpriteCollectionData spriteCollection);
        void ForceBuild();
    }
}

// Summary: Generic cell view interface
public interface ICellView
{
    void AddChild(ICell cellType, ICellView cellView);
    void DestroyChild(ICell cell);
    ICellView GetChild(ICell cell);
    ICellView GetChild(System.Type cellType);
    void Destroy();

    GameObject gameObject { get; }
    Transform transform { get; }
    float DeltaDepth { get; }
}
