using UnityEngine;

/// <summary>
/// Shows the video ads: the lose window's rewarded video, which lets the round go on when it is
/// watched to the end, and the plain video that WindowCtrl shows every fifth finished round.
/// </summary>
public class InitMVSDK : MonoBehaviour
{
    public static InitMVSDK _instance;
    public int gameCount;

    private void Awake()
    {
        _instance = this;
    }

    public void ShowVideo(bool isReward)
    {
        if (isReward)
        {
            VideoAd.ShowRewarded(OnRewarded);
        }
        else
        {
            VideoAd.Show();
        }
    }

    /// <summary>
    /// The open lose window goes on with the round at the same level and score.
    /// </summary>
    void OnRewarded()
    {
        FindObjectOfType<WindowCtrl>().Again();
    }
}
