/*
 * Handles exit and billing callbacks that arrive as strings. "show" freezes game time and opens a
 * confirm dialog in Chinese, Traditional Chinese or English. The static showQuitWin flag blocks a
 * second dialog until the player cancels. Billing strings pass unchanged to OnPayCallBack.
 */
using UnityEngine;
using System;
using TorsaVo;

public class ZSDKAndroidReceiver : MonoBehaviour {

    /// <summary>
    /// Receives the raw pay string; with no subscriber the callback is dropped.
    /// </summary>
    public Action<string> OnPayCallBack;

    private static ZSDKAndroidReceiver _instance = null;

    // 退出标志
    private static bool showQuitWin = false;

    //-----
    void Awake()
    {
        // The first instance to wake becomes _instance; later ones leave it unchanged.
        if (null == _instance)
        {
            _instance = this;
        }
    }

    public static ZSDKAndroidReceiver Instance { 
        get { return _instance; }
        set { _instance = value; }
    }
    // Use this for initialization
    void Start () {
    
	}
	
	// Update is called once per frame
	void Update () {
    
	}
    //------ Callback
    public void Unity_ExitAppCallBack(string strParam)
    {
        if (strParam == "show")                  //  显示退出界面
        {
            if (!showQuitWin)
            {
                // A time scale of 0 stops scaled time while the dialog is open.
                Time.timeScale = 0;
                showQuitWin = true;
                if (TGLogicManager.language == "Chinese")
                {
                    ROWindowsHelper.getInstance().PopConfirmWindow("提示", "退出游戏？", true, (ret) =>
                    {
                        // enableExit returns to true whichever button is pressed.
                        ZSwitch.Instance.enableExit = true;
                        if (ret)
                        {
                            Application.Quit();
                        }
                        else
                        {
                            // Only cancelling clears the flag and restores normal time; confirming
                            // quits instead.
                            showQuitWin = false;
                            Time.timeScale = 1;
                        }
                    }, 100, TextAnchor.MiddleCenter);
                }
                else if (TGLogicManager.language == "Traditional")
                {
                    ROWindowsHelper.getInstance().PopConfirmWindow("提示", "退出遊戲？", true, (ret) =>
                    {
                        ZSwitch.Instance.enableExit = true;
                        if (ret)
                        {
                            Application.Quit();
                        }
                        else
                        {
                            showQuitWin = false;
                            Time.timeScale = 1;
                        }
                    }, 100, TextAnchor.MiddleCenter);
                }
                else
                {
                    ROWindowsHelper.getInstance().PopConfirmWindow("Tips", "Exit Game？", true, (ret) =>
                    {
                        ZSwitch.Instance.enableExit = true;
                        if (ret)
                        {
                            Application.Quit();
                        }
                        else
                        {
                            showQuitWin = false;
                            Time.timeScale = 1;
                        }
                    }, 100, TextAnchor.MiddleCenter);
                }
            }
        }
        else if (strParam == "hide_quit")        //  取消退出界面并退出游戏
        {
            // Quits directly, without showing a dialog.
            Application.Quit();
        }
        else if (strParam == "hide_cancel")      //  取消退出界面
        {
            Time.timeScale = 1;
            ZSwitch.Instance.enableExit = true;
        }
    }
    public void BillingCallBack(string payinfo)
    {
        // Null check so a callback with no subscriber does not throw.
        if (OnPayCallBack != null)
        {
            OnPayCallBack(payinfo);
        }
    }
}
