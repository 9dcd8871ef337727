/*
 * The daily challenge intro dialog. Show(int) resets used resources, hides the top bar, selects
 * the challenge in GameOptions and fills the description and location previews from its config.
 * Play fades through BlackDialog and then loads the Challenge scene. Closing brings the top bar
 * back.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ChallengeDialog : DialogAnimated
{
    //==============================
    // Static
    //------------------------------
    private static ChallengeDialog _Instance;
    public static ChallengeDialog Instance { get { return _Instance; } }
    //==============================
    // Public
    //------------------------------
    public TextMeshProUGUI Title;
    public TextMeshProUGUI Description;
    public TextMeshProUGUI PlayCaption;

    public UILocationPreview[] LocationPreviews;

    //==============================
    // Private
    //------------------------------
    protected override void Awake()
    {
        base.Awake();

        _Instance = this;

        Localize();
    }

    private void Localize()
    {
        Title.text = Localization.Get(StringName.DailyChallengeTitle);
        //Description. is set manually
        PlayCaption.text = Localization.Get(StringName.PlayLocation);
    }

    private void OnDestroy()
    {
        _Instance = null;
    }

    void Start()
    {
        Hide();
    }

    public void Show(int challenge)
    {
        Show();

        GameOptions.ResetUsedResources();
        TopDialog.Instance.Hide();

        // SetupChallenge must run before Setup, because Setup reads GameOptions.ChallengeIndex to
        // find the config.
        GameOptions.SetupChallenge(challenge);

        Setup();
    }

    private void Setup()
    {
        var challengeConfig = DataBase.MetagameConfig.Challenges[GameOptions.ChallengeIndex];
        // The localized description is a format string, filled with the challenge's total time as
        // minutes and seconds.
        Description.text = string.Format(Localization.Get(StringName.DailyChallengeDescription), Utils.TimeToMinSec(challengeConfig.TotalTime));

        for (int i = 0; i < LocationPreviews.Length; ++i)
        {
            // Each stage in the config gets one preview, and extra previews are hidden. The last
            // active preview gets true as its third argument.
            if (i < challengeConfig.Challenges.Length)
            {
                LocationPreviews[i].gameObject.SetActive(true);
                LocationPreviews[i].Setup(challengeConfig.Challenges[i], false, i == challengeConfig.Challenges.Length-1);
            }
            else
            {
                LocationPreviews[i].gameObject.SetActive(false);
            }
        }
    }

    public void OnClose()
    {
        CloseDialog();
    }

    protected override void CloseDialog()
    {
        Sound.Play(SoundName.Click);
        
        TopDialog.Instance.Show();
        Close();
    }

    public void OnPlay()
    {
        Sound.Play(SoundName.Click);

        BlackDialog.Instance.Show(false, BlackDialogHandler);
    }

    private void BlackDialogHandler()
    {
        GameOptions.ResetVideoResourceUsed();
        // This runs as the callback passed to BlackDialog.Show, not directly from OnPlay. It
        // resets video resource use and puts a life on deposit before it loads the scene.
        Profile.PutLifeOnDeposite();

        CleanupLoader.LoadScene(SceneName.Challenge, false, false, false);
    }
}
