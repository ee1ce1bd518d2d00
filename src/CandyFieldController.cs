/*
 * Unity component that owns the candy field and drives it. Awake sets up colors and the first
 * field state, Start builds the field, and each Update advances the field state and then the game
 * clock.
 */
using UnityEngine;

public class CandyFieldController : MonoBehaviour, ILevelProvider
{
	#region private members
	
	private readonly CandyField _candyField = new CandyField ();
	
	private ICandyFieldState _state;
	private readonly LevelStats _levelStats = new LevelStats();
	private IGameStateController _gameStateController;
	private IScoreActionsHub _scoreActionsHub;
	#endregion
	
	#region public members
	
	public IScoreActionsHub ActionsHub {
		get {
			return _scoreActionsHub;
		}
	}

	public LevelStats LevelStats {
		get { 
			return _levelStats; 
		}
	}
	
	public IGameStateController GameStateController {
		get {
			return _gameStateController;
		}
	}
	
	#endregion
	
	#region overriden members

	private void Awake ()
	{
		// Drops whatever is in the shared command queue before this level pushes its own. Colors
		// are set up here so that Start can fill the field with them.
		CommandsQueue.Instance.Clear ();
		CandyColorHelper.SetupUsedColors(AppModel.LevelModel.Metadata.Colours);
		CandyColorHelper.SetupRandomGenerationPolicy(ColorGenerationPolicyFactory.GetPolicy(GameplaySettings.Level, AppModel.LevelModel.Metadata)); 

		_state = new MatchingCandyFieldState (_candyField, this);
		_gameStateController = GameStateControllerFactory.GetActualStateConroller (this);
		if (AppModel.LevelModel.Bonuses.BonusResource) {
			AddBonusResource ();
		}
	}
	
	private void Start ()
	{
		DebugUtils.DebugLevel = DebugLevel.None;
		FillField ();
		// Built after filling, from the state controller's targets, so ActionsHub is null until
		// Start has run.
		_scoreActionsHub = new ScoreActionsHub (_gameStateController.LevelTargets);
	}
	
	private void ProcessFieldState ()
	{
		var newState = _state.ProcessState ();
		// ProcessState may return the same object. OnDestroy is called only on a state that has
		// been replaced.
		if (_state != newState) {
			_state.OnDestroy ();
		}
		_state = newState;
	}
	
	private void Update ()
	{
		ProcessFieldState ();
		_gameStateController.ProcessTime ();
	}

	private void OnDestroy ()
	{
		_state.OnDestroy ();
		_gameStateController.Destroy ();	
	}

	#endregion

	#region private methods
	
	private void FillField ()
	{
		CandyFieldFiller.InitFieldCells (_candyField);
		CandyFieldFiller.FillFieldWithCandies (_candyField, this);

		// Clambers counted on the field, or a nonzero spawn limit, queue the clambers target.
		if (_levelStats.ClambersCountAtScene > 0 || AppModel.LevelModel.Metadata.ClambersSpawnLimit > 0) {
			CommandsQueue.Instance.Push (new AddClambersTargetCommand ());
		}
	}

	private void AddBonusResource ()
	{
		if (AppModel.LevelModel.Metadata.IsTimeLimitedLevel) {
			BonusTimeHelper.UpdateTime (GameplaySettingsProvider.Instnace.BonusResourcesValues.ContinueGameBonusTime);
		}
		else {
			_levelStats.TotalMoves += GameplaySettingsProvider.Instnace.BonusResourcesValues.ContinueGameBonusMoves;
			EventsBus.Publish (new PlayerMovesCountChangedEvent (_levelStats.LeftMoves));
		}
	}
	#endregion
}
