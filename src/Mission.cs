/*
 * Base for missions whose subclasses listen for game events in MainRoutine and report a percentage
 * through Progress. Progress and the scratch float, int and string values live in PlayerPrefs
 * under fixed keys, so every subclass shares the same slots and ResetData clears them for
 * whichever mission comes next. Setting Progress to 100 or more stores 100 and sets isCompleted,
 * and its first change to true raises the static OnMissionComplete. Each instance's handler then
 * unsubscribes and computes Reward from rewardType and the controller's timer.
 */
using UnityEngine;
using System.Collections;
using System;

public abstract class Mission : MonoBehaviour
{
    [SerializeField]
    [Header("Mission data")]
    protected string id;
    [SerializeField]
    protected string description;
    [SerializeField]
    protected CategoryType category;
    [SerializeField]
    protected RewardTypes rewardType;


    protected float missionCurrentValue;
    protected float missionGoalValue;

    [HideInInspector]
    public float[] rewardValues =       { 500f, 1000f, 1500f };
    [HideInInspector]
    public float[] rewardMultipliers =  { 0.05f, 0.1f, 0.15f };

    private float _reward;

    [HideInInspector]
    protected int Progress
    {
        get
        {
            // Read from PlayerPrefs on every access; a key never written reads as 0.
            return LoadProgress();
        }
        set
        {
            // Subclasses assign an absolute percentage; 100 or more completes the mission.
            if (value >= 100)
            {
                SaveProgress(100);
                if (!isCompleted)
                {
                    isCompleted = true;
                }
            }
            else
            {
                SaveProgress(value);
            }
        }
    }

    public int Reward
    {
        get
        {
            return (int)_reward;
        }
        protected set
        {
            _reward = CalculateReward(rewardType);
        }
    }

    private bool _isCompleted;
    
    public bool isCompleted
    {
        get
        {
            return _isCompleted;
        }
        set
        {
            if (value && !_isCompleted)
            {
                OnMissionComplete();
            }
            _isCompleted = value;
        }
    }

    public delegate void MissionEventsHandler();
    public static MissionEventsHandler OnMissionComplete;

    public enum CategoryType
    {
        distance,
            collect,
            destroy,
            kill,
            danger,
            crash,
            discover,
            social,
            use
    }

    public enum RewardTypes
    {
        low,
        medium,
        high
    }

    public enum MissionDataFields

    {
        id,
        description,
        category,
        rewardType,
        progress
    }

    public void ResetData()
    {
        Debug.LogWarning("Mission: Data has been reset");
        SaveDataString(string.Empty);
        SaveDataFloat(0);
        SaveDataInt(0);
        // Also drops this instance's completion handler, so a completion after a reset no longer
        // computes Reward through it.
        OnMissionComplete -= onMissionComplete;
        SaveProgress(0);
    }
    
    public void Start()
    {
        // Re-applies the saved percentage, so a saved 100 marks the mission complete and raises
        // OnMissionComplete at startup.
        Progress = LoadProgress();
        StartCoroutine(MainRoutine());
        OnMissionComplete += onMissionComplete;
    }

    protected abstract IEnumerator MainRoutine();

    void onMissionComplete()
    {
        // Unsubscribes first, so a later raise of the static event does not recompute this
        // mission's reward.
        OnMissionComplete -= onMissionComplete;
        Reward = CalculateReward(rewardType);
    }

    int CalculateReward(RewardTypes t)
    {
        float i = (float)MissionController.Instance.dataMaster.timeDifference.TotalSeconds * .001f;

        i += i * rewardMultipliers[(int)t];

        // Example: a timeDifference of 3600 seconds gives i = 3.6, medium adds 10% for 3.96, and
        // the int casts give 1000 + 3 = 1003.
        var result = (int)rewardValues[(int)t] + (int)i;

        // A sum of zero falls back to the low reward value.
        return result == 0 ? (int)rewardValues[0] : result;
    }

    public object GetFieldData(MissionDataFields fieldType)
    {
        switch (fieldType)
        {
            case MissionDataFields.id:
                return id;
            case MissionDataFields.description:
                return description;
            case MissionDataFields.category:
                return category;
            case MissionDataFields.rewardType:
                return rewardType;
            case MissionDataFields.progress:
                // Progress comes back boxed as an int; the enum fields come back as their enum
                // values.
                return Progress;
            default:
                return null;
        }
    }

    protected void SaveDataFloat(float data)
    {
        PlayerPrefs.SetFloat("MissionDataFloat", data);
    }

    protected void SaveDataInt(int data)
    {
        PlayerPrefs.SetInt("MissionDataInt", data);
    }

    protected void SaveDataString(string data)
    {
        PlayerPrefs.SetString("MissionDataString", data);
    }

    protected string LoadDataString()
    {
        return PlayerPrefs.GetString("MissionDataString");
    }

    protected float LoadDataFloat()
    {
        return PlayerPrefs.GetFloat("MissionDataFloat");
    }

    protected int LoadDataInt()
    {
        return PlayerPrefs.GetInt("MissionDataInt");
    }

    public void SaveProgress(int p)
    {
        PlayerPrefs.SetInt("MissionProgress", p);
    }

    public int LoadProgress()
    {
        return PlayerPrefs.GetInt("MissionProgress");
    }
}
