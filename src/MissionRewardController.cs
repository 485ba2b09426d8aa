using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MissionRewardController : MonoBehaviour
{
    public AudioClip rewardSound;

    [SerializeField]
    private Image HighlightImage;

    [SerializeField]
    private Text RewardLabel;


    void Start()
    {
        // Build index 2 is treated as the gameplay scene. There the game's pause state is toggled
        // and the pause menu is shown if a run is still going.
        if (SceneManager.GetActiveScene().buildIndex == 2)
        {
            if (GameMechanics.instance.game_isGameover != 1 && !GameMechanics.instance.paused)
            {
                GameMechanics.instance.show_GUIMenu(GameMechanics.instance.pref_pauseMenu);
            }
            GameMechanics.instance.paused = !GameMechanics.instance.paused;
        }

        RewardLabel.text = "Reward: " + MissionController.Instance.ActiveMission.Reward;
        StoreAsset.COINS_CURRENCY.Give(MissionController.Instance.ActiveMission.Reward);
        // The time scale is briefly set to 1 around the sound call, then the game is left frozen
        // at 0 while the window is open.
        Time.timeScale = 1;
        AudioSource.PlayClipAtPoint(rewardSound, Vector3.zero);
        Time.timeScale = 0;
    }

    void Update()
    {
        // The rotation is scaled by deltaTime, so it stops while timeScale is 0 and resumes once
        // time runs.
        HighlightImage.transform.Rotate(new Vector3(0, 0, -Time.deltaTime * 2f));
        transform.SetAsLastSibling();
    }

    void OnDestroy()
    {
        // Asteroid spawning is re-enabled only if both singletons exist and the game is not over;
        // there the pause menu behind this window gives the time back. Elsewhere time runs again now.
        if (AsteroidSpawner.instance && GameMechanics.instance && GameMechanics.instance.game_isGameover == 0)
        {
            AsteroidSpawner.instance.enabled = true;
        }
        else
            Time.timeScale = 1;
    }
}
