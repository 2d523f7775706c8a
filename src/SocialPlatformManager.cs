using UnityEngine;

/// <summary>
/// 로그인과 리더보드(최고 점수, 최단 클리어 시간) 싱글톤
/// </summary>
public class SocialPlatformManager : MonoBehaviour
{
    private static SocialPlatformManager sInstance = null;
    public static SocialPlatformManager Instance
    {
        get
        {
            return sInstance;
        }
        private set
        {

        }
    }

    private const string LEADERBOARD_SCORE = "leaderboard_highscore";
    private const string LEADERBOARD_TIME = "leaderboard_cleartime";

    private void Awake()
    {
        sInstance = this;
    }

    private void Start()
    {
        Social.localUser.Authenticate((success) =>
        {
            Debug.Log("Social login : " + success);
        });
    }

    // 이번 판 점수 (GameOver 가 순위 저장 전에 부름, 최고 점수는 리더보드가 가림)
    public void ScoreReport()
    {
        Social.ReportScore((int)PlayerInfo.Instance.score, LEADERBOARD_SCORE, (success) => { });
    }

    // 클리어 시간은 1/100 초 단위
    public void ScoreTimeReport()
    {
        Social.ReportScore((long)(PlayerInfo.Instance.myData.myClearTime * 100f), LEADERBOARD_TIME, (success) => { });
    }

    public void ShowLeaderBoard()
    {
        Social.ShowLeaderboardUI();
    }
}
