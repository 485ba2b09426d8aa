/*
 * Save stores the current time under Key in PlayerPrefs. Load computes how far the present is from
 * that saved time plus timer, so timeDifference turns negative once the period has passed. Key and
 * timer must be set before Load.
 */
using UnityEngine;
using System;

public class DataMaster {
    public TimeSpan timeDifference {get; private set;}
    public TimeSpan timer;
    public string Key = string.Empty;

    public DateTime currentDate;
    public DateTime updated;

    public void SetTimer(TimeSpan newTime)
    {
        timer = newTime;
    }

    // Load data
    public void Load()
    {
        currentDate = DateTime.Now;
        // A missing key returns an empty string, which Convert.ToInt64 rejects, so Load needs an
        // earlier Save with the same Key.
        long temp = Convert.ToInt64(PlayerPrefs.GetString(Key));
        DateTime oldDate = DateTime.FromBinary(temp);
        updated = oldDate.Add(timer);

        timeDifference = updated.Subtract(currentDate);
    }

    // Save data
    public void Save()
    {
        PlayerPrefs.SetString(Key, System.DateTime.Now.ToBinary().ToString());
        Debug.LogWarning("DataMaster: Saving key [" + Key +"]");
    }
}
