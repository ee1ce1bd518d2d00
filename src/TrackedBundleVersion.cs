/// <summary>
/// The app's bundle version as dotted digits, sent to the servers and compared with the store's.
/// </summary>
public class TrackedBundleVersion
{
    public static readonly TrackedBundleVersion current = new TrackedBundleVersion();

    public readonly string version = "1.0.0";
}
