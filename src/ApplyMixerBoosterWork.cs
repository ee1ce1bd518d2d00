using UnityEngine;

public class ApplyMixerBoosterWork : BaseChangeCandyWork
{
    private Animation _mixerAnimation;
    private readonly GameObject _mixer;
    
    private ChangeCandyBoosterCommand _command;

    /// <summary>
    /// Set to -1 once the candy is changed, so the change happens only once.
    /// </summary>
    private float _startWorkTime;
    
    public ApplyMixerBoosterWork(ICandyFieldView fieldView, ChangeCandyBoosterCommand command) : base(fieldView, command)
    {
        _command = command;
        _startWorkTime = Time.time;
        _mixer = Object.Instantiate(Resources.Load("Prefabs/Models/MixerModel")) as GameObject;
        // Moved 3 units toward the camera on z so the mixer draws in front of the candy.
        _mixer.transform.position = (Vector3)GameFieldHelper.IndexToWorld(command.CandyIndex, _fieldView.FieldDimensions) - new Vector3(0,0, 3);
        
        // Balanced by DecreaseRenderTarget in the delayed cleanup below.
        BoostersCamera.IncreaseRenderTarget();

        GameSoundsManager.PlayMixerEffect();
    }
    
    protected override void OnCandyAdded(ICandyView candy)
    {
    }

    public override void ProcessWork()
    {
        if (IsDone)
        {
            return;
        }

        // The candy swap happens 1.2 seconds after the work starts.
        if (_startWorkTime >= 0 && Time.time >= _startWorkTime + FieldSettings.MixerChangeCandyTimeout)
        {
            ChangeCandyAtIndex(_command.CandyIndex, _command.NewCandy); 
            _startWorkTime = -1;
        }
        
        // The Animation is looked up lazily, because the instantiated model may not expose it yet.
        if (_mixerAnimation == null)
        {
            _mixerAnimation = _mixer.GetComponentInChildren<Animation>();
        }
        
        // This branch can run again on later frames until the delayed task sets _isDone, so extra
        // tasks and tutor commands may be queued in that 0.2 s window.
        if (_mixerAnimation != null && !_mixerAnimation.isPlaying)
        {
            TaskManager.Instance.AddTask(new GameFieldActionTask(() =>
            {
                Object.Destroy(_mixer);
                
                BoostersCamera.DecreaseRenderTarget();
                
                _isDone = true;
            }), 0.2f);
            
            CommandsQueue.Instance.Push(new StartNextTutorCommand());
        }
    }
}
