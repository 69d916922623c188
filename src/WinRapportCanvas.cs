using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The result screen WinZone shows: the new result beside the saved best, with the score music;
/// the new result is then merged into the saved progress and saved.
/// </summary>
public class WinRapportCanvas : BaseCanvas
{
    /// <summary>
    /// Indexed by the stars earned, 0 to 3.
    /// </summary>
    private static readonly MusicManager.MusicState[] SCORE_MUSIC = {
        MusicManager.MusicState.ScoreSuspence,
        MusicManager.MusicState.ScoreGood,
        MusicManager.MusicState.ScoreAwesome,
        MusicManager.MusicState.ScorePerfect
    };

    [Header("Result")]
    public Text starsText;
    public Text coinsText;
    public Text completionTimeText;
    public Text playersSurvivedText;

    [Header("Best")]
    public Text bestStarsText;
    public Text bestCoinsText;
    public Text bestCompletionTimeText;
    public Text bestPlayersSurvivedText;

    public void ShowProgressRapport(LevelProgress newProgress, LevelProgress oldProgress)
    {
        WriteProgress(newProgress, starsText, coinsText, completionTimeText, playersSurvivedText);
        WriteProgress(oldProgress, bestStarsText, bestCoinsText, bestCompletionTimeText, bestPlayersSurvivedText);

        Toolbox.FindRequiredComponent<MusicManager>().Request(SCORE_MUSIC[Mathf.Clamp(newProgress.stars, 0, SCORE_MUSIC.Length - 1)]);

        StartCoroutine(SaveProgressCoroutine(newProgress, oldProgress));
    }

    private void WriteProgress(LevelProgress progress, Text stars, Text coins, Text completionTime, Text playersSurvived)
    {
        stars.text = progress.stars.ToString();
        coins.text = progress.coins.ToString();
        completionTime.text = new System.TimeSpan(0, 0, progress.completionTime).ToString();
        playersSurvived.text = progress.playersSurvived.ToString();
    }

    /// <summary>
    /// WinZone adds the earned coins right after ShowProgressRapport, from the saved coins, so the
    /// merge waits a frame.
    /// </summary>
    private IEnumerator SaveProgressCoroutine(LevelProgress newProgress, LevelProgress savedProgress)
    {
        yield return null;

        savedProgress.MergeBest(newProgress);
        Toolbox.FindRequiredComponent<DataManager>().SaveGameProgress();
    }
}
