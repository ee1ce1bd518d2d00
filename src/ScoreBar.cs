/*
 * A score bar driven by AddScoresEvent: the slider and label ease toward the total each frame, and
 * each star turns on once its score target is reached.
 */
using UnityEngine;

public class ScoreBar : MonoBehaviour
{
	[SerializeField] private UISlider _slider;
	[SerializeField] private UILabel _label;
	[SerializeField] private UIToggle[] _stars;
	private int[] _scoreTargets;
	private int _scores                  = 0;
	private float _targetScores         = 0;
	private float _tempScore             = 0;
 	private float _currentScores;
    private float _scoresMax  = 0f;

	private const float PositionStart = 0.05f;        
	private const float PositionLength = 0.9f;      

	private void Start()
	{
		_scoreTargets = AppModel.LevelModel.Metadata.ScoreTargets;
		
        // The third target is the full bar, so the fill is the score divided by it.
        _scoresMax = _scoreTargets[2];
		
		EventsBus.AddEventListener(typeof(AddScoresEvent), AddScores);
		_slider.value = 0;
		for (var i = 0; i < _stars.Length; i++)
		{
			// For example, targets of 1000, 2000 and 4000 place the stars at 0.275, 0.5 and 0.95
			// of the width.
			_stars[i].GetComponent<UIAnchor>().relativeOffset.x = PositionStart + PositionLength *  (_scoreTargets[i] / _scoresMax);
		}
	}

	private void Update()
	{
		// Each frame closes 25% of the gap; for example, going from 0 toward 1 reads 0.25, then
		// 0.4375.
		_currentScores += (_targetScores - _currentScores) * 0.25f;
		_tempScore += (_scores - _tempScore) * 0.25f;
		
		_slider.value = _currentScores;
		_label.text = ScoreFormatting.Formatting((int) Mathf.Round(_tempScore));
		if (_currentScores - _targetScores > 0.01f)
		{
			return;
		}
		for (var i = 0; i < _scoreTargets.Length; i++)
		{
			_stars[i].value = _scores >= _scoreTargets[i];
		}
	}

	private void OnDestroy()
	{
		EventsBus.RemoveEventListener(AddScores);
	}

	private void AddScores(IEvent @event)
	{
		_scores += ((AddScoresEvent) @event).Scores;
      	_targetScores = _scores / _scoresMax;
    }
}
