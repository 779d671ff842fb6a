/*
 * Keeps the sign-in count and the time of the last sign-in, and restores both from PlayerPrefs in
 * init. signinCount bumps the count and writes both values back. getIsSignin and getSigninCount
 * read that state to tell whether today is already signed in and which day of the seven-day cycle
 * comes next.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SigninManager
{
    private static SigninManager _instance;
    public DateTime lastSiginTimer;
    public int signinCumulativeCount;
    
    public static SigninManager getInstance()
    {
        if (_instance == null)
        {
            _instance = new SigninManager();
        }
        return _instance;
    }

    public void init()
    {
        if (PlayerPrefs.HasKey("lastSiginTimer"))
        {
            string lastSigin = PlayerPrefs.GetString("lastSiginTimer");
            lastSiginTimer = Utils.StampToDateTime(lastSigin);
        }

        if (PlayerPrefs.HasKey("signinCumulativeCount"))
        {
            signinCumulativeCount = PlayerPrefs.GetInt("signinCumulativeCount");
        }
    }

    public int getSigninCount()
    {
        // Cycles from 1 to 7; a count of 9 gives 9 % 7 + 1 = 3.
        return (signinCumulativeCount % 7) + 1;
    }

    public bool getIsSignin()
    {
        // True only when the last sign-in was under 24 hours ago and on the same calendar date.
        // Before any sign-in the timer holds the default DateTime, which is far in the past, so
        // this returns false.
        if (long.Parse(Utils.DateTimeToStamp(DateTime.Now)) - long.Parse(Utils.DateTimeToStamp(lastSiginTimer)) < 86400 * 1000)
        {
            return (DateTime.Now.Date - lastSiginTimer.Date).Days < 1;
        }
        return false;
    }

    public void signinCount()
    {
        signinCumulativeCount ++;
        PlayerPrefs.SetInt("signinCumulativeCount", signinCumulativeCount);
        // The timer is stored as a millisecond stamp string, and init reads it back with
        // Utils.StampToDateTime.
        lastSiginTimer = DateTime.Now;
        PlayerPrefs.SetString("lastSiginTimer", Utils.DateTimeToStamp(lastSiginTimer));
    }
}
