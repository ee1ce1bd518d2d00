/// <summary>
/// Holds one downloadable bundle's id, URL, version and an optional hash and size in bytes, which
/// default to null and 0. A size of 0 adds nothing to the download service's byte totals.
/// </summary>
public class BundleInfo
{
    public string BundleId { get; private set; }
    public string BundleUrl { get; private set; }
    
    public int BundleVersion { get; private set; }
    public long BundleSize { get; private set; }
    public string BundleHash { get; private set; }

    public BundleInfo(string bundleId, string bundleUrl, int bundleVersion, string bundleHash = null, 
        long bundleSizeBytes = 0)
    {
        BundleId = bundleId;
        BundleUrl = bundleUrl;
        BundleVersion = bundleVersion;
        BundleSize = bundleSizeBytes;
        BundleHash = bundleHash;
    }
}
