/*
 * Builds comma-separated report strings and hands them to the platform bridge as ReportData calls,
 * through a lazily created single instance. Every report starts with the event name and an
 * isNew|value field. The time and level variants append a name|int|value field, e.g. level 3 adds
 * curLevel|int|3.
 */
using UnityEngine;
public class DataReportManager
{
    static DataReportManager _instance;
    public static DataReportManager getInstance()
    {
        if (_instance == null)
        {
            _instance = new DataReportManager();
        }
        return _instance;
    }
    
    public void Repert(DataReportEventId eventId)
    {
        // ToString yields the enum member's name, so reports carry names rather than numbers.
        string s = eventId.ToString();
        s = s + ",";
        s = s + getIsNewStr();
        PlatformManager.Jsb.CallJsb("ReportData", s);
    }

    public void RepertByTime(DataReportEventId eventId, int time)
    {
        string s = eventId.ToString();
        s = s + ",";
        s = s + getIsNewStr();
        s = s + ",";
        s = s + getTimeStr(time);
        if (PlatformManager.Jsb != null)
        {
            PlatformManager.Jsb.CallJsb("ReportData", s);
        }
    }

    public void RepertByLevel(DataReportEventId eventId, int level)
    {
        string s = eventId.ToString();
        s = s + ",";
        s = s + getIsNewStr();
        s = s + ",";
        s = s + getLevelStr(level);
        if (PlatformManager.Jsb != null)
        {
            PlatformManager.Jsb.CallJsb("ReportData", s);
        }
    }

    public string getIsNewStr()
    {
        return "isNew" + "|" + MyConfig.GetIsNewUser();
    }
    public string getTimeStr(int time)
    {
        return "ConsumptionTime" + "|" + "int" + "|" + time;
    }

    public string getLevelStr(int level)
    {
        return "curLevel" + "|" + "int" + "|" + level;
    }
}
