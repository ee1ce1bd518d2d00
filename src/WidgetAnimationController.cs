/*
 * Plays child GuiAnimator clips one after another for show or hide, ordered by Index and waiting
 * each next clip's Delay in unscaled time. It runs the matching callbacks when the final clip
 * finishes. Show or Hide called before Init only records a request, which Init replays, and Init
 * runs in Awake or Start depending on InitInAwake. Update drives the sequence by consuming the
 * _current copy.
 */
using System.Collections.Generic;
using UnityEngine;

public class WidgetAnimationController : MonoBehaviour
{
	public bool InitInAwake;
	[HideInInspector]
	public List<EventDelegate> OnFinishedShow = new List<EventDelegate>();
	[HideInInspector]
	public List<EventDelegate> OnFinishedHide = new List<EventDelegate>();
	private List<GuiAnimator> _show;
	private List<GuiAnimator> _hide;
	private List<GuiAnimator> _current;
	private List<EventDelegate> _onFinished;
	private float _delay;
	private bool _isShowingReady;
	private bool _isHidingReady;
	private GuiAnimationType _type;

	private void Awake()
	{
		if (InitInAwake)
		{
			Init();
		}
	}

	private void Start()
	{
		if (!InitInAwake)
		{
			Init();
		}
	}

	private void Init()
	{
		GuiAnimator[] componentsInChildren = GetComponentsInChildren<GuiAnimator>();
		_show = new List<GuiAnimator>();
		_hide = new List<GuiAnimator>();
		int result;
		foreach (GuiAnimator guiAnimator in componentsInChildren)
		{
			// A child whose name is an integer adds that number to its Index, so Index 1 on a
			// child named "3" becomes 4; clips of any other type go into neither list.
			if (int.TryParse(guiAnimator.name, out result))
			{
				guiAnimator.Index += result;
			}
			switch (guiAnimator.Type)
			{
			case GuiAnimationType.Show:
				_show.Add(guiAnimator);
				continue;
			case GuiAnimationType.Hide:
				_hide.Add(guiAnimator);
				continue;
			}
		}
		_show.Sort((GuiAnimator a, GuiAnimator b) => a.Index.CompareTo(b.Index));
		_hide.Sort((GuiAnimator a, GuiAnimator b) => a.Index.CompareTo(b.Index));
		// Replays a Show or Hide that arrived before the lists existed; the two flags exclude each
		// other, so only the latest request runs.
		if (_isShowingReady)
		{
			_isShowingReady = false;
			Show();
		}
		if (_isHidingReady)
		{
			_isHidingReady = false;
			Hide();
		}
	}

	private void Update()
	{
		if (_current == null || _current.Count == 0)
		{
			return;
		}
		if (_delay > 0f)
		{
			_delay -= Time.unscaledDeltaTime;
		}
		else
		{
			Next();
		}
	}

	public void Show()
	{
		if (_show == null)
		{
			_isShowingReady = true;
			_isHidingReady = false;
			return;
		}
		_current = new List<GuiAnimator>(_show);
		_onFinished = new List<EventDelegate>(OnFinishedShow);
		_type = GuiAnimationType.Show;
		FastFinish();
	}

	public void Hide()
	{
		if (_hide == null)
		{
			_isShowingReady = false;
			_isHidingReady = true;
			return;
		}
		_current = new List<GuiAnimator>(_hide);
		_onFinished = new List<EventDelegate>(OnFinishedHide);
		_type = GuiAnimationType.Hide;
		FastFinish();
	}

	/// <summary>
	/// With no clips to play, the callbacks run at once, because Update returns early on an empty
	/// list and would never reach them.
	/// </summary>
	private void FastFinish()
	{
		if (_current == null || _current.Count == 0)
		{
			EventDelegate.Execute(_onFinished);
		}
	}

	private void Next()
	{
		GuiAnimator guiAnimator = NextClip();
		if (guiAnimator == null)
		{
			EventDelegate.Execute(_onFinished);
			return;
		}
		if (_current.Count == 0)
		{
			// Only the final clip gets the completion callback; earlier clips play without one.
			guiAnimator.Play(VerificationFinish);
			return;
		}
		guiAnimator.Play(null);
		// The wait before the next clip comes from the new head's Delay.
		_delay = _current[0].Delay;
	}

	private void VerificationFinish(GuiAnimator clip)
	{
		// Ignores finish reports from clips of the other type, such as a show clip ending after
		// Hide was called.
		if (_type != clip.Type)
		{
			return;
		}
		EventDelegate.Execute(_onFinished);
	}

	private GuiAnimator NextClip()
	{
		GuiAnimator guiAnimator = null;
		// The i--, i++ pair keeps i at zero, so each pass removes the head and skips null entries
		// until it finds a live clip or empties the list.
		for (int i = 0; i < _current.Count; i--, i++)
		{
			guiAnimator = _current[i];
			_current.RemoveAt(i);
			if (guiAnimator != null)
			{
				break;
			}
		}
		return guiAnimator;
	}
}
