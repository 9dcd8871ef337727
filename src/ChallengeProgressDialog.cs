/*
 * The screen between stages of a challenge. It shows the location previews, marks the stages
 * already passed, places the magnifier on the current stage and shows the remaining time. After a
 * BlackDialog transition it waits, plays the completion animation for the last finished stage if
 * there is one, and transitions again. It then loads the Hog scene and, for games other than
 * Cards, the location scene additively.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ChallengeProgressDialog : Dialog
{
    public SimpleAnimationComponent MagnifierAnim;
    public UILocationPreview[] LocationPreviews;
    public TextMeshProUGUI Timer;
    public TextMeshProUGUI Caption;

    private void Start()
    {
        Show();
        Caption.text = Localization.Get(StringName.RemainingTime);
        Timer.text = Utils.TimeToStringMS(GameOptions.RemainingTime);
    }

    public override void Show()
    {
        base.Show();

        var challengeConfig = DataBase.MetagameConfig.Challenges[GameOptions.ChallengeIndex];

        for (int i = 0; i < LocationPreviews.Length; ++i)
        {
            if (i < challengeConfig.Challenges.Length)
            {
                LocationPreviews[i].gameObject.SetActive(true);
                // Previews before index ChallengeStage - 1 get true as the second argument. The
                // stage being animated is left out, so its completion animation plays later in
                // PlayAnim.
                LocationPreviews[i].Setup(challengeConfig.Challenges[i], i < GameOptions.ChallengeStage - 1, false);
            }
            else
            {
                LocationPreviews[i].gameObject.SetActive(false);
            }
        }

        var stage = GameOptions.ChallengeStage;
        // Stage 0 maps to preview 0 and stage 3 maps to preview 2, so the index never goes
        // negative.
        if (stage > 0)
            stage--;

        // The canvas update is forced first so that layout has placed the previews before their
        // positions are copied.
        Canvas.ForceUpdateCanvases();
        MagnifierAnim.transform.localPosition = LocationPreviews[stage].transform.localPosition;

        BlackDialog.Instance.Show(true, BlackDialogHandler);
    }


    void BlackDialogHandler()
    {
        BlackDialog.Instance.Hide(true);

        StartCoroutine(PlayAnim());
    }

    IEnumerator PlayAnim()
    {
        yield return new WaitForSeconds(1.0f);

        if (GameOptions.ChallengeStage > 0)
        {
            MagnifierAnim.PlayForward(0);
            LocationPreviews[GameOptions.ChallengeStage - 1].CompleteAnim.PlayForward(0);

            yield return new WaitForSeconds(1.5f);
        }

        yield return new WaitForSeconds(1.0f);
        BlackDialog.Instance.Show(false, BlackDialogHandler2);
    }

    void BlackDialogHandler2()
    {
        BlackDialog.Instance.Hide(false);

        HogRules.Initialize();
        SceneManager.LoadScene(SceneName.Hog);

        var locationSceneName = LocationGameType.Cards.ToString();
        if (GameOptions.LevelBaseConfig.GameType != LocationGameType.Cards)
        {
            locationSceneName = GameOptions.LocationSceneName;
            SceneManager.LoadScene(locationSceneName, LoadSceneMode.Additive);
        }
    }
}
