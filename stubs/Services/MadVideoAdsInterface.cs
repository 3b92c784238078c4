// Stands in for MadVideoAdsInterface, the callbacks of the video-ad wrapper.
public class MadVideoAdsInterface
{
    public delegate void OnReady(bool readyOk);
    public delegate void OnShowResult(bool finished);
}
