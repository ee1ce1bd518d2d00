using System.IO;
using UnityEngine;

/// <summary>
/// Loads a URL through WWW; with a save path the downloaded bytes are also written to that file.
/// </summary>
public class WWWLoaderTask : ITask
{
    private readonly string _url;
    private readonly string _saveToPath;

    public WWW Loader { get; private set; }

    public bool IsError { get; private set; }

    public WWWLoaderTask(string url, string saveToPath = null)
    {
        _url = url;
        _saveToPath = saveToPath;
    }

    public bool IsDone
    {
        get { return Loader.isDone; }
    }

    public void Start()
    {
        Loader = new WWW(_url);
    }

    public void Update()
    {
    }

    public void Finished()
    {
        IsError = !string.IsNullOrEmpty(Loader.error);
        if (!IsError && _saveToPath != null)
        {
            File.WriteAllBytes(_saveToPath, Loader.bytes);
        }
    }
}
