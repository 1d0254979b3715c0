/// <summary>
/// The two outcomes of a video ad, as WatchingVedio reports them.
/// </summary>
public interface IWatchingVeido
{
    void PlayFailure();
    void PlaySuccess();
}
