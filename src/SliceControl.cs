/*
 * Raises OnSlice when a press ends, that is, when OnPress receives false.
 */
using UnityEngine;
using System;

public class SliceControl : MonoBehaviour
{
    public Action OnSlice;

    void OnPress (bool flag)
    {
        if (flag)
            return;

        if (OnSlice != null)
            OnSlice ();
    }
}
