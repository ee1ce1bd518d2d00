/*
 * Special candy that remembers whether its last activation came from the user, plus a settable
 * match colour and candy type.
 */
using System;
using UnityEngine;

public class JockerCandy : BaseNotColoredSpecialCandy
{
    private Type _candyType;
    private bool _activaedByUser;

    public CandyColors? MatchColor { get; set; }
    public Type CandyType { get { return _candyType; } set { _candyType = value; } }
    public bool ActivaedByUser { get { return _activaedByUser; } }

    public override void Activate(bool isUserAction)
    {
        base.Activate(isUserAction);
        // Set after the base activation, so it reflects only the most recent call.
        _activaedByUser = isUserAction;
    }
}
