using System;
using UnityEngine;

/// <summary>
/// POSTs a form and hands the reply body to onComplete; a failed request gives "".
/// </summary>
public class WWWRequestTask : ITask
{
    private readonly string _url;
    private readonly WWWForm _form;
    private readonly Action<string> _onComplete;
    private WWW _www;

    public WWWRequestTask(string url, WWWForm form, Action<string> onComplete)
    {
        _url = url;
        _form = form;
        _onComplete = onComplete;
    }

    public bool IsDone
    {
        get { return _www.isDone; }
    }

    public void Start()
    {
        _www = new WWW(_url, _form);
    }

    public void Update()
    {
    }

    public void Finished()
    {
        if (_onComplete != null)
        {
            _onComplete(string.IsNullOrEmpty(_www.error) ? _www.text : "");
        }
    }
}
