/*
 * Limits interstitial and banner ads per calendar day and keeps the counts in PlayerPrefs.
 * InitData must run first: it resets the stored counts when the saved date is not today and loads
 * the banner seconds per time slot into times. It then polls GetGameConfig every two seconds until
 * channel, game, carrier and version are all known. showAd_Interstitial shows an ad only if the
 * SDK flag, the daily cap and a static call counter all allow it. showAd_Banner, the five-second
 * updateBanner check and endShow_Banner share startShowBannerTime to time the banner in each of
 * three daily hour slots.
 */
using UnityEngine;
using System.Collections;
using System;

namespace TorsaVo
{
    public class ZSwitch : PersistentSingleton<ZSwitch>
    {
        /// <summary>
        /// Daily cap, checked against the stored count in PlayerPrefs rather than
        /// curShowInterstitialTimes.
        /// </summary>
        public int maxShowInterstitialTimes = 40;
        /// <summary>
        /// Set only in InitData; showAd_Interstitial writes the count to PlayerPrefs without
        /// updating this field.
        /// </summary>
        public int curShowInterstitialTimes = 0;

        /// <summary>
        /// Seconds of banner time allowed per slot per day; 3600 is one hour.
        /// </summary>
        public int maxShowBannerLong = 3600;
        public int curShowBannerTime = 0;//当日已曝光各人口表示的时间（秒）
        public string showBannerTime=string.Empty;//曝光时间，没三位代表三个时间段早中晚"早/中/晚"

        public bool enableExit = true;

        /// <summary>
        /// Holds the date of the last reset as yyyyMMdd, so a new day is found by comparing
        /// strings.
        /// </summary>
        private string KEY_SHOW_AD_DATA = "bumphero_show_ad_data";
        private string KEY_SHOW_AD_INTERSTITIAL_TIMES = "bumphero_show_interstitial_times";
        private string KEY_SHOW_AD_BANNER_TIME = "bumphero_show_ad_banner_time";

        private string showAdData = string.Empty;
        /// <summary>
        /// Boxed ints, one per banner slot, indexed by the value GetCurBannerID returns.
        /// </summary>
        ArrayList times = new ArrayList();

        /// <summary>
        /// The literal "null" is a sentinel that GetGameConfig checks before it stops polling.
        /// </summary>
        string _channelID = "null";
        string _gameID = "null";
        string _mno = "null";
        string _gameversion = "null";
        /// <summary>
        /// The default value (year 1) means no banner is being timed.
        /// </summary>
        DateTime startShowBannerTime;
        bool _showAd_Interstitial = true;
        bool _showAd_Banner = true;

        /// <summary>
        /// Static, so it lives for the process. Trace of gameOver: calls 1 to 5 raise it from -5 to
        /// 0, call 10 reaches 5 and pops. It then resets to 0, so every later 5th call pops.
        /// </summary>
        static int popADTimes = -5;
        /// <summary>
        /// Trace of calls that pass the cap check: -1, 0, 1, 2 return false and 3 pops on the fifth
        /// call. After that 6, 9 and so on pop on every third call.
        /// </summary>
        static int showAd = -2;

        public string ChannelID
        {
            get { return _channelID; }
            set { _channelID = value; }
        }
        public string GameID
        {
            get { return _gameID; }
            set { _gameID = value; }
        }
        public string GameMNO
        {
            get { return _mno; }
            set { _mno = value; }
        }
        public string GameVersion
        {
            get { return _gameversion; }
            set { _gameversion = value; }
        }
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
        public bool ShowAd_Interstitial
        {
            get { return _showAd_Interstitial; }
            set { _showAd_Interstitial = value; }
        }
        public bool ShowAd_Banner
        {
            get { return _showAd_Banner; }
            set { _showAd_Banner = value; }
        }
        /// <summary>
        /// Call once per session; each call reloads times and starts another GetGameConfig poll.
        /// </summary>
        public void InitData()
        {
            showAdData = PlayerPrefs.GetString(KEY_SHOW_AD_DATA, string.Empty);
            string curDate=DateTime.Now.ToString("yyyyMMdd");
            //判断是否是第二天，如果是则重置数据
            if (curDate != showAdData)
            {
                PlayerPrefs.SetString(KEY_SHOW_AD_DATA, curDate);
                PlayerPrefs.SetInt(KEY_SHOW_AD_INTERSTITIAL_TIMES, 0);
                PlayerPrefs.SetString(KEY_SHOW_AD_BANNER_TIME, "0/0/0");
            }
            curShowInterstitialTimes = PlayerPrefs.GetInt(KEY_SHOW_AD_INTERSTITIAL_TIMES, 0);
            showBannerTime = PlayerPrefs.GetString(KEY_SHOW_AD_BANNER_TIME, "0/0/0");
            // int.Parse throws on a non-numeric stored part. The number of parts decides how many
            // slots times holds.
            string[] parts= showBannerTime.Split('/');
            times.Clear();
            for (int i = 0; i < parts.Length; i++)
            {
                times.Add(int.Parse(parts[i]));
            }
            // The first call runs immediately, the rest follow every two seconds until
            // GetGameConfig cancels them.
            InvokeRepeating("GetGameConfig", 0, 2f);
        }
        /// <summary>
        /// Always returns false; the ad pop is a side effect.
        /// </summary>
        public bool gameOver()
        {
            popADTimes++;
            if ((popADTimes % 5 == 0) && popADTimes > 0)
            {
                Debug.LogError("PopAD:"+popADTimes);
                UnityHelper.Unity_PopAD();
                popADTimes = 0;
            }
            return false;
        }
        public bool showAd_Interstitial()
        {
            if (!ZSDKAndroidEvent.Instance.showAD)
            {
                return false;
            }
            //如果是云控制台不支持的游戏，将会调用直接弹出游戏推广        
            if (!_showAd_Interstitial)
            {
                // This path skips the daily cap and the showAd counter entirely.
                UnityHelper.Unity_PopAD();
                return true;
            }
            int times = PlayerPrefs.GetInt(KEY_SHOW_AD_INTERSTITIAL_TIMES, 0);
            if (times >= maxShowInterstitialTimes)
            {
                return false;
            }
            // The counter only advances after the SDK, switch and cap checks have passed.
            showAd++;
            if (showAd == 0)
            {
                return false;
            }
            //每3次展示一次
            if (showAd % 3 != 0)
            {
                return false;
            }
            // The count is saved only when an ad really pops.
            times++;
            PlayerPrefs.SetInt(KEY_SHOW_AD_INTERSTITIAL_TIMES, times);
            UnityHelper.Unity_PopAD();
            return true;
        }
        public bool showAd_Banner()
        {

            if (!ZSDKAndroidEvent.Instance.showAD)
            {
                return false;
            }
            if (!_showAd_Banner)
            {
                // This path skips slot and time limits and does not start timing.
                UnityHelper.Unity_BannerAD();
                return true;
            }
            int id = GetCurBannerID();
            //无需展示
            if (id == -1)
            {
                return false;
            }
            // If a banner is already being timed, the result includes its running seconds as well
            // as the stored ones.
            if (GetBannerTime(id) < maxShowBannerLong)
            {
                InvokeRepeating("updateBanner", 0, 5f);
                startShowBannerTime = DateTime.Now;
                UnityHelper.Unity_BannerAD();
                return true;
            }
            return false;

        }
        public void endShow_Banner()
        {
            if (!ZSDKAndroidEvent.Instance.showAD)
            {
                return;
            }
            // Stops the five-second check before the elapsed time is saved.
            CancelInvoke("updateBanner");
            // If the slot ended while showing (e.g. 10:59 to 11:05), the id is -1 and the elapsed
            // time is not saved. Either way the start is cleared, so the time is counted once.
            int id = GetCurBannerID();
            if (id == -1)
            {
                startShowBannerTime = default(DateTime);
                return;
            }
            // The elapsed time must be saved before the start is cleared; in the other order
            // GetBannerTime would return only the stored seconds.
            SaveBannerTime(id, GetBannerTime(id));
            startShowBannerTime = default(DateTime);
            UnityHelper.Unity_CloseBannerAD();
        }
        private int GetCurBannerID()
        {
            // The hour ranges include both ends. For example 10:45 gives slot 0, while 11:00 and
            // 12:30 give -1.
            int hour = DateTime.Now.Hour;
            if (hour >= 7 && hour <= 10)
            {
                return 0;
            }
            if (hour >= 13 && hour <= 15)
            {
                return 1;
            }
            if (hour >= 18 && hour <= 21)
            {
                return 2;
            }
            return -1;
        }
        private void SaveBannerTime(int id, int time)
        {
            // id must be a valid index. The list is written back as one string, for example
            // [120,0,0] becomes "120/0/0".
            times[id] = time;
            string value = string.Empty;
            for (int i = 0; i < times.Count; i++)
            {
                value += times[i];
                if (i + 1 != times.Count)
                {
                    value += '/';
                }
            }
            PlayerPrefs.SetString(KEY_SHOW_AD_BANNER_TIME, value);
        }
        private int GetBannerTime(int id)
        {
            if (id == -1)
            {
                return 0;
            }
            // Year 1 means the DateTime default, i.e. no banner is showing, so only the
            // stored seconds count.
            if (startShowBannerTime.Year == 1)
            {
                return (int)times[id];
            }
            // Example: 100 stored seconds plus 30.7 elapsed gives 130, because the cast drops the
            // fraction.
            TimeSpan span=DateTime.Now-startShowBannerTime;
            return (int)times[id] + (int)span.TotalSeconds;
        }
        /// <summary>
        /// Runs every five seconds while a banner shows. It only hides the ad, when the slot has
        /// ended or the cap is strictly exceeded.
        /// </summary>
        private void updateBanner()
        {
            int id = GetCurBannerID();
           
            if (id == -1)
            {
                ZSDK.HideAd_Banner();
                return;
            }
            if (GetBannerTime(id) > maxShowBannerLong)
            {
                ZSDK.HideAd_Banner();
                return;
            }
        }
        private void GetGameConfig()
        {
            ChannelID = UnityHelper.Current_ChannelID;
            GameID = UnityHelper.Current_GameID;
            GameVersion = UnityHelper.strVersion;
            // Maps the platform code to a carrier name; any other code leaves the "null" sentinel,
            // so polling continues.
            switch (UnityHelper.Current_PlatformType)
            {
                case "JD":
                    GameMNO = "ChinaMobile";
                    break;
                case "WO":
                    GameMNO = "ChinaUnicom";
                    break;
                case "IG":
                    GameMNO = "ChinaTelecom";
                    break;
                default:
                    GameMNO = "null";
                    break;
            }
            if (ChannelID == "null" || GameID == "null" || GameMNO == "null" || GameVersion == "null")
            {
                return;
            }
            // Config is requested once, and only after all four values are known, then polling
            // stops.
            ZNetwork.Instance.GetConfig();
            CancelInvoke("GetGameConfig");
        }
    }
}
