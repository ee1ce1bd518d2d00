/*
 * Runs a level's tutorial as numbered steps, one popup at a time. Show opens the current step's
 * widget, and Hide closes it and advances the step. After the first step, Show is subscribed to
 * StartNextTutorEvent so that later steps open on events. The last Hide resets the step counter,
 * unsubscribes, re-enables the game buttons and marks the level as passed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Reflection;

public class TutorManager  {

	#region singleton
	static TutorManager _instance = null;
	public static TutorManager Instance{
		// Built on first access; because Clear nulls it, the next access creates a fresh instance
		// with the step back at zero.
		get{return _instance ?? (_instance = new TutorManager()) ;}
	}
	#endregion

	int _step;
	Type _currentTutorType;
	string _currentTutorId;
	readonly List<Type> _tutorClasses;
	/// <summary>
	/// Set true when the current step has no candies; Show ignores any event whose IsActiveAction
	/// differs.
	/// </summary>
	bool _isActiveAction;

	
	public TutorStep Data{
		get;private set;
	}

	/// <summary>
	/// показано ли окно обучения
	/// </summary>
	public bool IsTutorPopupShow{
		get; private set;
	}

	/// <summary>
	/// активен ли экран
	/// </summary>
	public bool IsTutorShow{
		get; private set;
	}

	TutorManager(){
		Type myBaseType = typeof (TutorMessage);
		// Collects every TutorMessage subclass once, so each step's widget lookup is a list check.
		_tutorClasses = Assembly.GetAssembly (myBaseType).GetTypes ()
			.Where (xType => xType.IsSubclassOf (myBaseType)).ToList ();
	}

	/// <summary>
	/// пройдено ли обучение
	/// </summary>
	public static bool IsTutorialFinished(int level)
	{
		return GameDbController.Instance.IsAppFlagSet("Tutor" + level);
	}

	/// <summary>
	/// Показать следующий шаг обучения
	/// </summary>
	public void Show(IEvent @event=null)
	{
		// если активность это не та активность
		if (@event != null && _isActiveAction!=((StartNextTutorEvent)@event).IsActiveAction)return;
		// если обучение уже показано или обучеия на этот уровень нет или на этом уровне мы его проходили
		if(IsTutorPopupShow ||
		   !TutorXMLReader.Instance.Data.ContainsKey(GameplaySettings.Level) ||
		   IsTutorialFinished (GameplaySettings.Level))return;
		
		// Game buttons are disabled when the first step opens and stay off until the last step is
		// hidden.
		if(_step==0)
			LockButton(false);

		IsTutorShow = IsTutorPopupShow = true;		
		Data=TutorXMLReader.Instance.Data [GameplaySettings.Level].Steps[_step].Clone();

		_currentTutorId = "Tutor_" + GameplaySettings.Level + "_" + (_step+1);
		// With Level 2 and _step 0 this looks for Tutor_2_1; if no such subclass exists, the
		// generic TutorMessage widget is shown.
		_currentTutorType = Type.GetType(_currentTutorId);

		_isActiveAction = Data.Candies.Count <= 0;

		if (Data.RandomSeed >= 0)
		    UnityEngine.Random.InitState (Data.RandomSeed);

		Statistic.TutorialStarted (_currentTutorId);

		if(_tutorClasses.Contains(_currentTutorType))
			WindowManager.Instance.ShowWidget (_currentTutorType);
		else
			WindowManager.Instance.ShowWidget<TutorMessage>();
	}

	public void Clear(){
		_instance = null;
		EventsBus.RemoveEventListener (Show);
	}

	/// <summary>
	/// Скрыть текущий шаг обучения
	/// </summary>
	public void Hide()
	{
		if (!IsTutorPopupShow)return;

		if (_tutorClasses.Contains(_currentTutorType))
			WindowManager.Instance.HideWidget (_currentTutorType);
		else
			WindowManager.Instance.HideWidget<TutorMessage>();

		if (_step == 0)
			EventsBus.AddEventListener(typeof(StartNextTutorEvent), Show);

		_step++;
		IsTutorPopupShow = false;

		// если это был послений шаг то заверашем обучение
		if (_step != TutorXMLReader.Instance.Data [GameplaySettings.Level].Steps.Count)return;

		_step = 0;
		EventsBus.RemoveEventListener(Show);
		LockButton (true);
		IsTutorShow = false;
		
		// Debug builds never store the flag, so the tutorial shows again on every run.
		if(!Debug.isDebugBuild)
			GameDbController.Instance.SetAppFlag("Tutor"+GameplaySettings.Level, true);

		if (Data.RandomSeed >= 0)
			UnityEngine.Random.InitState (Data.RandomSeed);
	}
	
	public static void LockButton(bool enabled)
	{
		foreach (BoxCollider component in GameObject.Find("WindowGame").GetComponentsInChildren<BoxCollider>())
			component.enabled=enabled;
	}	
}
