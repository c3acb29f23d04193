/*
 * Daily limits built on the comparable day number from GetDay. A share grants 40 diamonds once the
 * stored last share day is older than today and a server date fetched by coroutine matches the
 * device date. The ad helpers keep a per-day show counter in DataControl, and GetTime(SelfDate)
 * fills a caller-owned date from the same server.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

/// <summary>
/// Year 0 with month and day 1 is the reset state, left in place when the server fetch fails.
/// </summary>
public class SelfDate
{
	public int year;
	public int month = 1;
	public int day = 1;
	
	public void Reset()
	{
		year = 0;
		month = 1;
		day = 1;
	}
}

public class GlobalUtils {
    public enum AD_type
    {
        None,
        Unity,
        Vungle,
    };

	public GlobalUtils() {
	}
	
	/// <summary>
	/// Uses 31-day months and 372-day years, so only ordering is meaningful: month 12 day 31 of
	/// year Y gives Y*372+403, and month 1 day 1 of Y+1 gives Y*372+404.
	/// </summary>
	public static int GetDay(int year, int month, int day)
	{
		return year * 372 + month * 31 + day;
	}
	
	public static bool CanGetDiamondByShare()
	{
		if(Localization.language == "English")
		{
			return false;
		}
		
		DateTime today = DateTime.Today;
		int cur_day = GetDay(today.Year, today.Month, today.Day);
	    // Strictly greater, so a second share on the same day is refused.
	    return cur_day > DataControl.GetLastShareDay();
	}
	
	private static void GetDiamondByShare(bool fromTitleScene)
	{
		DateTime today = DateTime.Today;
		int cur_day = GetDay(today.Year, today.Month, today.Day);
		
		// The day is stored before diamonds are added; the title-scene path uses the static call
		// and skips the tip and red-dot refresh.
		DataControl.SetLastShareDay(cur_day);
		if(fromTitleScene)
			DataControl.AddDiamondDirect(40);
		else
		{
			DataControl.Instance.AddDiamond(40);
			Utils.Instance.ShowTip(Localization.Get("tip_got_diamond_40"));
			OptionControl.Instance.RefreshShareRedDot();
		}
	}
	
	private static IEnumerator GetTime(bool fromTitleScene)
	{
		Debug.Log("开始请求服务器");
	    WWW www = new WWW("http://time.example/rb");
	    yield return www;
		
	    if (www.isDone && String.IsNullOrEmpty(www.error))
	    {
	        JSONObject jsonResponse = new JSONObject(www.text);
			DateTime now = DateTime.Today;
			if(jsonResponse.HasField("year") && jsonResponse.HasField("month") && jsonResponse.HasField("day"))
			{
				
           		// Grants only when server and device dates agree, so a moved device clock earns
           		// nothing; errors or missing fields grant nothing.
           		if(jsonResponse.GetField("year").n == now.Year && jsonResponse.GetField("month").n == now.Month 
						&& jsonResponse.GetField("day").n == now.Day)
					GetDiamondByShare(fromTitleScene);
			}
	    }
		
	    yield return www;
	}

    /// <summary>
    /// A coroutine needs a live MonoBehaviour host, so the current scene's controller Instance runs
    /// it and must exist.
    /// </summary>
    private static void CheckTimeByServer(bool fromTitleScene) {
        if (fromTitleScene)
        {
            TitleControl.Instance.StartCoroutine(GetTime(fromTitleScene));
        }
        else {
            DataControl.Instance.StartCoroutine(GetTime(fromTitleScene));
        }
	}

    static void Share(bool fromTitleScene)
    {
        if (CanGetDiamondByShare())
            CheckTimeByServer(fromTitleScene);
    }

    public static void ShareToWechat(bool fromTitleScene)
    {
        Share(fromTitleScene);
    }

    /// <summary>
    /// On the first call of a new day this resets the show counter and stores the day, then reports
    /// whether fewer than 6 shows were counted.
    /// </summary>
    static bool IsHighPercentPerDay()
    {
        DateTime today = DateTime.Today;
        int cur_day = GetDay(today.Year,today.Month,today.Day);
        if(cur_day > DataControl.GetLastAdDay())
        {
            DataControl.ResetAdShowCount();
            DataControl.SetLastAdDay(cur_day);
        }

        if(DataControl.GetAdShowCount()<6)
        {
            return true;
        }
        
        return false;
    }

    public static bool ShowAd()
    {
        string upKey = "AD";
        if(IsHighPercentPerDay())
        {
            upKey = "AD_day" ;
        }
        string percentStr = null;
        // Only the debug flag sets a percentage; at 100 every Random.Range(0,100) roll of 0..99
        // passes, and the counter rises only when true is returned.
        if(TestBed.Instance._debug_always_dropAd)
        {
            percentStr = "100";
        }
        if(percentStr!=null)
        {
            int percent = int.Parse(percentStr);
            if(percent > UnityEngine.Random.Range(0,100))
            {
                DataControl.AddAdShowCount();
                return true;
            }
        }
        return false;
    }

    public static AD_type GetAdType()
    {
        AD_type type = AD_type.Vungle;
        string percentStr = null;
        if (percentStr != null)
        {
            int percent = int.Parse(percentStr);
            if (percent > UnityEngine.Random.Range(0, 100))
            {
                type = AD_type.Unity;
            }
        }
        return type;
    }

    public static IEnumerator GetTime(SelfDate svr_time)
    {
        // Reset first, so a failed request or missing fields leave year 0 for the caller to check
        // after the coroutine ends.
        svr_time.Reset();
        Debug.Log("开始请求服务器");
        WWW www = new WWW("http://time.example/rb");
        yield return www;

        if (www.isDone && String.IsNullOrEmpty(www.error))
        {
            JSONObject jsonResponse = new JSONObject(www.text);
            DateTime now = DateTime.Today;
            if (jsonResponse.HasField("year") && jsonResponse.HasField("month") && jsonResponse.HasField("day"))
            {
                svr_time.year = (int)jsonResponse.GetField("year").n;
                svr_time.month = (int)jsonResponse.GetField("month").n;
                svr_time.day = (int)jsonResponse.GetField("day").n;
            }
        }
    }
}
