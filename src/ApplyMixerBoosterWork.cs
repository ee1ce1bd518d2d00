/*
 * Runs the mixer booster frame by frame. After MixerChangeCandyTimeout, the target candy is
 * replaced once. When the mixer model's animation stops, a cleanup task runs 0.2 s later: it
 * destroys the model, lowers the booster camera's render target that the constructor raised, and
 * marks the work done.
 */
using UnityEngine;

public class ApplyMixerBoosterWork : BaseChangeCandyWork
{
    private Animation _mixerAnimation;
    private readonly GameObject _mixer;
    
    private ChangeCandyBoosterCommand _command;

    private float _startWorkTime;

    private bool _cleanupQueued;
    
    public ApplyMixerBoosterWork(ICandyFieldView fieldView, ChangeCandyBoosterCommand command) : base(fieldView, command)
    {
        _command = command;
        _startWorkTime = Time.time;
        _mixer = Object.Instantiate(Resources.Load("Prefabs/Models/MixerModel")) as GameObject;
        // The model is placed 3 units toward negative z from the candy cell's position.
        _mixer.transform.position = (Vector3)GameFieldHelper.IndexToWorld(command.CandyIndex, _fieldView.FieldDimensions) - new Vector3(0,0, 3);
        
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

        if (_startWorkTime >= 0 && Time.time >= _startWorkTime + FieldSettings.MixerChangeCandyTimeout)
        {
            ChangeCandyAtIndex(_command.CandyIndex, _command.NewCandy); 
            // The value -1 records that the change has happened, so later frames skip it.
            _startWorkTime = -1;
        }
        
        if (_mixerAnimation == null)
        {
            // Looked up again on each frame while still null, and the stop check below waits until
            // it is found.
            _mixerAnimation = _mixer.GetComponentInChildren<Animation>();
        }
        
        // The cleanup and the tutor command are queued once; _isDone is set 0.2 s later.
        if (!_cleanupQueued && _mixerAnimation != null && !_mixerAnimation.isPlaying)
        {
            _cleanupQueued = true;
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
