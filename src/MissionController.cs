/*
 * A persistent singleton that keeps one active mission as its child, picked at random from
 * MissionsList, with a countdown held in a DataMaster. Start restores the mission whose id is
 * saved under ActiveMission while the countdown runs, and otherwise creates a new one. SlowUpdate
 * then checks expiry every second and replaces the mission when time is up. When a mission raises
 * OnMissionComplete, the reward window spawns once per mission, counted in PlayerPrefs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class MissionController : MonoBehaviour {

    private static MissionController instance;
    private static readonly string DataMasterKey = "ActiveMissionTimer";

    public MissionsTimer missionsTimer;

    public static MissionController Instance
    {
        get
        {
            // On first access, finds the controller in the scene and marks it persistent.
            if (instance == null)
            {
                instance = FindObjectOfType<MissionController>();
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }

    public GameObject MissionWindowPrefab, MissionRewardWindowPrefab;
    public List<GameObject> MissionsList;

    private Mission _activeMission;
    public Mission ActiveMission
    {
        get { return _activeMission; }
        private set { _activeMission = value; }
    }

    public DataMaster dataMaster;


    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            if (this != instance)
                Destroy(this.gameObject);
        }

        // Runs after the singleton check, so dataMaster exists before Start and isExpired read it.
        InitDataMaster();
    }

    void Start()
    {
        if (!hasActiveMission())
        {
            CreateNewMission();
        }
        else
        {
            if (!isExpired())
            {
                if (LoadActiveMission())
                {
                    Debug.Log("Mission #" + ActiveMission.GetFieldData(Mission.MissionDataFields.id) + " is active");
                }
            }
            else
            {
                CreateNewMission();
            }
        }
        StartCoroutine(SlowUpdate());
        Mission.OnMissionComplete += onMissionComplete;
    }

    void OnDestroy()
    {
        Mission.OnMissionComplete -= onMissionComplete;
    }


    IEnumerator SlowUpdate()
    {
        while (true)
        {
            if (isExpired())
                CreateNewMission();

            yield return StartCoroutine(GameExtensions.CR_WaitForRealSeconds(1.0f));
        }
    }

    void InitDataMaster()
    {
        // The DataMaster stores under DataMasterKey and starts with the MissionsTimer length; for
        // example 24, 0, 0 gives a 24-hour span.
        dataMaster = new DataMaster();
        dataMaster.Key = DataMasterKey;
        dataMaster.SetTimer(MissionsTimer.GetTimeSpan(missionsTimer));
    }

    void CreateNewMission()
    {
        // Random.Range with ints excludes the upper bound, so any list index can be chosen; an
        // empty list yields index 0 and the lookup throws.
        InitializeMission(MissionsList[UnityEngine.Random.Range(0, MissionsList.Count)]);
        dataMaster.SetTimer(new TimeSpan(missionsTimer.Hours, missionsTimer.Minutes, missionsTimer.Seconds));
        dataMaster.Save();
        // The saved id lets LoadActiveMission rebuild the same mission on the next launch.
        PlayerPrefs.SetString("ActiveMission", ActiveMission.GetFieldData(Mission.MissionDataFields.id).ToString());
        ResetRewardWindowDisplayedTimes();

        // Clears the shared saved progress and counters; the new instance's Start runs later, so
        // it loads zero progress.
        ActiveMission.ResetData();

        // The mission window pops up only once the launch counter exceeds 2.
        if(GameExtensions.GameLaunchesCounter(false) > 2)
            MissionWindowPrefab.Spawn(true);

        Debug.Log("Mission #" + ActiveMission.GetFieldData(Mission.MissionDataFields.id) + " started.");
    }

    void InitializeMission(GameObject mission)
    {
        if (transform.childCount != 0)
        {
            Destroy(transform.GetChild(0).gameObject);
        }
        var go = Instantiate(mission);
        go.name = "ActiveMission";
        go.transform.SetParent(transform);
        // The prefab must carry a Mission subclass for ActiveMission to be set.
        ActiveMission = go.GetComponent<Mission>();
    }

    bool LoadActiveMission()
    {
        var md_id = PlayerPrefs.GetString("ActiveMission");

        for (int i = 0; i < MissionsList.Count; i++)
        {
            // Ids are read from the prefabs' components, so nothing is instantiated until a match
            // is found.
            if (MissionsList[i].GetComponent<Mission>().GetFieldData(Mission.MissionDataFields.id).ToString() == md_id)
            {
                InitializeMission(MissionsList[i]);
                return true;
            }
            else
            {
                continue;
            }
        }
        // An unknown saved id falls back to a new mission and returns false, so Start skips its
        // log.
        Debug.LogError("Cannot find mission with ID: " + md_id + "\nCreating a new mission from the available.");
        CreateNewMission();
        return false;
    }

    public bool isExpired()
    {
        // Load refreshes timeDifference before the checks. For example, 0:00:05 left keeps Seconds
        // at 5 and returns false, while -0:00:03 makes every component zero or negative and
        // returns true.
        dataMaster.Load();
        // The countdown has expired only when days, hours, minutes and seconds are all zero or below.
        if (dataMaster.timeDifference.Days <= 0 && dataMaster.timeDifference.Hours <= 0)
        {
            if (dataMaster.timeDifference.Minutes <= 0)
            {
                if (dataMaster.timeDifference.Seconds <= 0)
                {
                    Debug.LogWarning("Mission has been expired.");
                    return true;
                }
            }
        }
        return false;
    }

    bool hasActiveMission()
    {
        return PlayerPrefs.HasKey("ActiveMission");
    }

    public int RewardWindowDisplayedTimes()
    {
        return PlayerPrefs.GetInt("MissionDisplayReward");
    }

    public void IncrementRewardWindowDisplayedTimes()
    {
        PlayerPrefs.SetInt("MissionDisplayReward", PlayerPrefs.GetInt("MissionDisplayReward") + 1);
    }

    public void ResetRewardWindowDisplayedTimes()
    {
        PlayerPrefs.SetInt("MissionDisplayReward", 0);
    }

    private void onMissionComplete()
    {
        // CreateNewMission zeroes this count, so the first completion after a new mission spawns
        // the window and later ones find a count above zero.
        if (RewardWindowDisplayedTimes() == 0)
        {
            // The window's own controller gives the reward in its Start.
            MissionRewardWindowPrefab.Spawn(true);
            IncrementRewardWindowDisplayedTimes();
        }
    }
}

[Serializable]
public class MissionsTimer
{
    public int Hours = 24, Minutes, Seconds;

    public MissionsTimer(int h, int m, int s)
    {
        Hours = h;
        Minutes = m;
        Seconds = s;
    }

    public static TimeSpan GetTimeSpan(MissionsTimer timer)
    {
        // TimeSpan normalises overflow: 0 hours, 90 minutes and 0 seconds give 1:30:00.
        return new TimeSpan(timer.Hours, timer.Minutes, timer.Seconds);
    }
}
