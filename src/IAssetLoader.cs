/// <summary>
/// Loader polled through IsDone that hands back the loaded asset, optionally for a given
/// System.Type.
/// </summary>
public interface IAssetLoader
{
    bool IsDone { get; }
    UnityEngine.Object GetAsset();
    UnityEngine.Object GetAsset(System.Type type);
}
