/*
 * Stores failure and success callbacks and, on PlayFailure or PlaySuccess, raises
 * _eventPlayerInfoChanged with the matching AdType; the stored callbacks are not invoked here.
 */
using System;


public class WatchingVedio : IWatchingVeido
{

    public event OnPlayerInfoChangeDelage _eventPlayerInfoChanged;

    public delegate void OnPlayerInfoChangeDelage(AdType type);

    public Action _mPlayFailure;
    public Action _mPlaySuccess;

    public WatchingVedio(Action PlayFailure, Action PlaySuccess)
    {
        this._mPlayFailure = PlayFailure;
        this._mPlaySuccess = PlaySuccess;
    }
    public virtual void PlayFailure()
    {
        this._eventPlayerInfoChanged(AdType.WatchiVedio_Failure);

    }
    public virtual void PlaySuccess()
    {
        this._eventPlayerInfoChanged(AdType.WatchiVedio_Success);
    }

}
