// Stands in for DMGooglePlay, the Google Play Games real-time multiplayer wrapper: the peer stays unless a test says it left.
using System;

public class DMGooglePlay
{
    private static DMGooglePlay _instance;

    private bool _isLeftPeer;

    public Action leftPeer;

    public static DMGooglePlay instance
    {
        get
        {
            if (_instance == null)
                _instance = new DMGooglePlay();
            return _instance;
        }
    }

    public bool IsLeftPeer
    {
        get { return _isLeftPeer; }
    }

    // Only for tests: the peer leaves (true) or a new peer is in the room (false).
    public void setPeerLeftForTest(bool left)
    {
        _isLeftPeer = left;
        if (left && leftPeer != null)
            leftPeer();
    }
}
