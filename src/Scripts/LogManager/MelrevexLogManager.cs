/*
 * Keeps a capped, rolling list of recent player actions and one score record for the current
 * level, and serializes them to JSON with Newtonsoft. LogAction creates the action list on first
 * use, drops the oldest entry once the cap is reached, and numbers each new entry one past the
 * previous entry. The two JSON getters also create the list on demand. InitNewScoreLog replaces
 * the score record, LogScore appends one entry per scoring event, and LogEndScore stores the
 * total.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MelrevexLogManager : Singleton<MelrevexLogManager>
{
    /// <summary>
    /// Upper bound on stored actions. LogAction removes the oldest entry when the count equals this
    /// value.
    /// </summary>
    [SerializeField, Range(0f, 50f)]
    int maxActionLogCount = 20;

    private List<ActionLog> actionLogs;

    private LogScoreObject thisLevelScoreObj = new LogScoreObject();

    public class ActionLog
    {
        public int no = -1;
        public string name = "";
        public string scene = "";
        public string time = "";

        public ActionLog(int _actionNumber, string _actionName, string _actionSceneLoc, string _timeStamp)
        {
            no = _actionNumber;
            name = _actionName;
            // Drops the last six characters of the scene name, so "Stage1_Scene" becomes "Stage1".
            // A name shorter than six characters makes Remove throw.
            scene = _actionSceneLoc.Remove(_actionSceneLoc.Length - 6);
            time = _timeStamp;
        }
    }

    [Serializable]
    public class LogObject<T>
    {
        public T[] logObj;
        public LogObject() { }
    }

    [Serializable]
    public class LogScoreData
    {
        public string objType;
        public int currentMultiplier;

        public LogScoreData(string _objType, int _multiplier)
        {
            objType = _objType;
            currentMultiplier = _multiplier;
        }
    }

    public class DataLog
    {
        public List<LogScoreData> scorelist = new List<LogScoreData>();
    }
    [Serializable]
    public class LogScoreObject
    {
        public int stage_level;
        public int total_score;
        public DataLog data = new DataLog();
    }

    public List<ActionLog> GetActionLogs()
    {
        return actionLogs;
    }

    public string GetJSONLog()
    {
        if (actionLogs == null)
        {
            InitActionLog();
        }

        // An empty log gives an empty string, not "[]".
        if (actionLogs.Count == 0)
            return "";
        else
        {
            return JsonConvert.SerializeObject(actionLogs);
        }
    }

    public string GetNameOnlyJSONLog()
    {
        if (actionLogs == null)
        {
            InitActionLog();
        }

        if (actionLogs.Count == 0)
            return "";
        else
        {
            // Each entry becomes "number-name", so action 3 named "Jump" gives "3-Jump".
            string[] names = new string[actionLogs.Count];
            for (int i = 0; i < names.Length; i++)
                names[i] = actionLogs[i].no + "-" + actionLogs[i].name;
            return JsonConvert.SerializeObject(names);
        }
    }

    public void InitNewScoreLog(WhichLevel _level)
    {
        // A fresh object discards any scores and total logged for the previous level.
        thisLevelScoreObj = new LogScoreObject();
        thisLevelScoreObj.stage_level = (int)_level;
    }

    public void LogScore<T>(T _objType, int _currentMultiplier)
    {
        // The type is stored through ToString, so an enum value is recorded by its name.
        thisLevelScoreObj.data.scorelist.Add(new LogScoreData(_objType.ToString(), _currentMultiplier));
    }

    public void LogEndScore(int _finalScore)
    {
        thisLevelScoreObj.total_score = _finalScore;
    }

    public List<LogScoreObject> GetThisLevelScoreLog()
    {
        List<LogScoreObject> list = new List<LogScoreObject>();
        list.Add(thisLevelScoreObj);
        return list;
    }

    public void LogAction(string _actionName)
    {
        if (actionLogs == null)
        {
            InitActionLog();
        }

        // The list grows by one per call, so at the cap the oldest entry is removed before the
        // add, and the count stays at the cap.
        if (actionLogs.Count == maxActionLogCount)
        {
            actionLogs.RemoveAt(0);
        }

        // The time is built without zero padding, so 09:05:07 is written as "9:5:7".
        var time = DateTime.Now.TimeOfDay;
        // Numbering continues from the last entry even after old entries are removed. With a cap
        // of 20, after 25 actions the list holds numbers 6 to 25.
        if (actionLogs.Count > 0)
        {
            actionLogs.Add(new ActionLog(
            actionLogs[actionLogs.Count - 1].no + 1,
            _actionName,
            SceneManager.GetActiveScene().name,
            time.Hours + ":" + time.Minutes + ":" + time.Seconds));
        }
        else
        {
            actionLogs.Add(new ActionLog(
            1,
            _actionName,
            SceneManager.GetActiveScene().name,
            time.Hours + ":" + time.Minutes + ":" + time.Seconds));
        }
    }

    private void InitActionLog()
    {
        actionLogs = new List<ActionLog>();
    }
}
