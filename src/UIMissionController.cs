/*
 * Fills the daily mission window from MissionController.Instance.ActiveMission in Start, so that
 * mission must exist by then. A coroutine then refreshes the countdown every 0.1 real seconds and
 * closes the window when the mission expires. It also keeps the window just behind the comics
 * panel when one exists. The properties write straight through to the UI Text and Image fields.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;
using System.Collections.Generic;
using System;

/// <summary>
/// Responsible for maintaining data about currently active mission and connecting it to the actual UI mission window.
/// </summary>
public class UIMissionController : MonoBehaviour
{
    public static UIMissionController Instance;
    [SerializeField]
    [Header("UI Objects")]
    private Text descriptionLabel, rewardTypeLabel, timerProgressLabel;
    [SerializeField]
    private Image blueprintImage, rewardTypeImage;
    [SerializeField]
    private Text timerLabel, progressLabel;
    [SerializeField]
    private Image completeImage;
    [SerializeField]
    private Text missionHeaderLabel;

    private Mission.RewardTypes rewardType = Mission.RewardTypes.medium;

    /// <summary>
    /// The argument sets capacity only; the category sprites are matched by their names.
    /// </summary>
    public List<Sprite> categoryImages = new List<Sprite>(Enum.GetValues(typeof(Mission.CategoryType)).Length);

    public string Header
    {
        get
        {
            return missionHeaderLabel.text;
        }
        set
        {
            missionHeaderLabel.text = value;
        }
    }

    public string Description
    {
        get
        {
            return descriptionLabel.text;
        }
        set
        {
            descriptionLabel.text = value;
        }
    }

    public Sprite Blueprint
    {
        get
        {
            return blueprintImage.sprite;
        }
        set
        {
            blueprintImage.sprite = value;
        }
    }

    public Mission.RewardTypes RewardType
    {
        get
        {
            return rewardType;
        }
        set
        {
            rewardType = value;
            // Produces text such as "Reward:" then a newline, then the enum name, e.g. medium.
            rewardTypeLabel.text = "Reward:" + '\n' + rewardType;
            // GraphicTypes is indexed by the enum's integer value, so its order must follow
            // RewardTypes.
            rewardTypeImage.sprite = RewardTypeImageController.Instance.GraphicTypes[(int)rewardType];
        }
    }

    public string Timer
    {
        get
        {
            return timerLabel.text;
        }
        set
        {
            timerLabel.text = value;
        }
    }


    public string Progress
    {
        get
        {
            // Recovers the number from text such as "Progress: 42%", taking the part after ": "
            // and before "%" to give "42".
            return progressLabel.text.Substring(progressLabel.text.IndexOf(':') + 2).Split('%')[0].Trim();
        }
        set
        {
            progressLabel.text = "Progress: " + value + "%";
        }
    }

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        Mission tempMission = MissionController.Instance.ActiveMission;

        foreach (Sprite s in categoryImages)
        {
            // The last sprite whose name matches the category wins; if none matches, the blueprint
            // image is left unchanged.
            if (s.name == tempMission.GetFieldData(Mission.MissionDataFields.category).ToString())
            {
                Blueprint = s;
            }
        }

        Header = "Daily mission";
        Description = tempMission.GetFieldData(Mission.MissionDataFields.description).ToString();
        // Keeps only the text before the first '.', e.g. 05:12:30.1234567 shows as 05:12:30.
        Timer = MissionController.Instance.dataMaster.timeDifference.ToString().Split('.')[0];
        // Unboxes to int before casting, so the stored field must hold an int.
        RewardType = (Mission.RewardTypes)(int)tempMission.GetFieldData(Mission.MissionDataFields.rewardType);
        Progress = tempMission.GetFieldData(Mission.MissionDataFields.progress).ToString();

        if (tempMission.isCompleted)
        {
            // Turns the completed mark fully opaque.
            completeImage.color = new Color(1f, 1f, 1f, 1f);
        }

        StartCoroutine(SlowUpdate());
    }

    IEnumerator SlowUpdate()
    {
        while (true)
        {
            if (MissionController.Instance.ActiveMission != null)
            {
                //force close window when time is up
                if (MissionController.Instance.isExpired())
                {
                    // On expiry the timer is shown as zero and the popup window is closed.
                    Timer = "00:00:00";
                    GetComponent<PopupWindow>().CloseWindow();
                }
                else
                    Timer = MissionController.Instance.dataMaster.timeDifference.ToString().Split('.')[0];

                //if comics panel is active, set this panel behind it
                if (ComicsController.Instance != null)
                {
                    ComicsController.Instance.transform.SetAsLastSibling();
                    // The comics panel is moved to the end first so that it ends on top, then this
                    // window is placed one index below it.
                    transform.SetSiblingIndex(ComicsController.Instance.transform.GetSiblingIndex() - 1);
                }
                else
                {
                    transform.SetAsLastSibling();
                }
            }
            // Waits in real time, so the timer keeps updating while the game is paused.
            yield return StartCoroutine(GameExtensions.CR_WaitForRealSeconds(0.1f));
        }
    }
}
