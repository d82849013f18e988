/*
 * Game entry component built on AY_BaseGameApp. Awake registers the instance, schedules the
 * frame-rate cap, moves old save data once, and initializes the framework managers and the level
 * manager in a fixed order; Start then initializes AY_Facebook, the player, the view manager and
 * notifications. The static levelMgr and player hold game state that other classes, such as
 * ScoreIncAnim, reach through GameApp. The overrides handle version updates, banner clicks and
 * redeem actions.
 */
using System;
using System.Collections;

using AYUI.UIFrame;
using RalbeVex.Public;

using UnityEngine;
using UnityEngine.UI;

using SimpleJSON;

public class GameApp : RalbeVex.Public.AY_BaseGameApp
{
    /// <summary>
    /// Set in Awake, so it stays null until this component wakes.
    /// </summary>
    public static GameApp Instance;

    public System.DateTime AppStartTime;
    public static GameMode Mode;

    public int TargetFPS = 60;

    private bool appAwakened = false;

    public static LevelMgr levelMgr = new LevelMgr();
    public static Player player = new Player();

    public static bool NewVersionFirstRun
    {
        get { return RalbeVex.Public.AY_RalbeVex.IsJustUpdated(); }
    }

    protected override void OnVersionUpdate()
    {
        // The parameter holds a version pair separated by "-": for "5-9", fromVer is 5 and toVer
        // is 9, so updating from versions 5 through 8 marks the request as shown. A part that
        // fails to parse becomes 0.
        string[] reqShownVers = AY_Data.GetString("gameparams", "nt_reqshown_ver", ParamsUtils.GetDefault<string>("nt_reqshown_ver")).Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
        int fromVer;
        int.TryParse(reqShownVers[0], out fromVer);
        int toVer;
        int.TryParse(reqShownVers[1], out toVer);
        if (AY_RalbeVex.GetVersionBeforeUpdate() >= fromVer && AY_RalbeVex.GetVersionBeforeUpdate() < toVer)
        {
            RalbeVex.Public.AY_Notification.MarkRegisterLocalRequstShown();
        }
    }

    /// <summary>
    /// 游戏程序Awake
    /// </summary>
    void Awake()
    {
        base.Awake();
        GameApp.Instance = this;
        Input.multiTouchEnabled = false;
        // The coroutine applies TargetFPS 5 seconds after Awake, so a change to TargetFPS in that
        // window still takes effect.
        StartCoroutine(SetTargetFrameRate());	//延迟设置目标帧率
        AppStartTime = System.DateTime.Now;
        AY_Data.AddResourceCategory("gameparams", "Data/gameparams");	//添加在Resources下的Data/gameparams

        // Runs before AY_RalbeVex.Init and the other managers, so the values it stores are already
        // written when they start.
        OnDataTransfer();
        AY_RalbeVex.Init();
        HintMgr.Init();
        AY_Localization.InitLanguage();//初始化语言表
        ADHelper.Init();
        levelMgr.Init();
        appAwakened = true;
    }

    IEnumerator SetTargetFrameRate()
    {
        yield return new WaitForSeconds(5);
        Application.targetFrameRate = TargetFPS;
    }

    protected override void OnADBannerButtonClick()
    {
        // Ignores the click while any dialog is open, so the shop dialog never opens on top of
        // another one.
        if (!string.IsNullOrEmpty(AY_ViewManager.main.GetCurrDialogName()))
            return;
        AY_AudioMgr.PlaySound("OnButtonClick");
        AY_ViewManager.main.PopupDialogByDef("ShopDialog", null);

    }

    void Start()
    {
		InitGameForMobile();
    }


    void InitGameForMobile()
    {
        AY_Facebook.Init(null);
  	    player.InitData(false, null);	//初始化player
        AY_ViewManager.main.Init();
        NotificationMgr.Init();     
    }

    protected override bool DealRedeemAction(JSONNode actionJson)
    {
        bool ret = false;
        // Only "restore_level" is handled here; a null node, a missing action or any other action
        // goes to the base handler.
        if (actionJson != null && actionJson["action"] != null)
        {
            string action = actionJson["action"].Value;
            if (action == "restore_level" && actionJson["value"] != null)
            {
                // Surrounding quotes are trimmed, so a value of "12" in quotes becomes 12 and runs
                // the cheat code gotolevel12.
                string levelParam = actionJson["value"].Value.Trim('"');
                GameCheat.ExecuteCheatCode("gotolevel" + levelParam, false);
                ret = true;
            }
        }
        if (!ret)
            ret = base.DealRedeemAction(actionJson);
        return ret;
    }

    private void OnDataTransfer()
    {
        // Runs once: the data_transfered flag set at the end makes later launches return here.
        if (AY_Data.GetInt("corona_unity", "data_transfered", 0) > 0)
            return;
        JSONNode jcache = AY_FileForCorona.DecodeJsonFromCache("sys.jsn");
        JSONNode jfile = AY_FileForCorona.DecodeJsonFromFile("sys.jsn");
        // The file copy of sys.jsn is used over the cached one whenever it decodes.
        JSONNode jsys = (jfile != null ? jfile : jcache);
        JSONNode japp = AY_FileForCorona.DecodeJsonFromFile("app.jsn");
        JSONNode jlevel = AY_FileForCorona.DecodeJsonFromFile("levels.jsn");
        JSONNode jlevelCfg = null;
        // levels.jsn takes priority; app.jsn is used only when it has level_config.levels.
        if (jlevel != null)
        {
            jlevelCfg = jlevel;
        }
        else
        {
            if (japp != null && japp["level_config"]["levels"] != null)
                jlevelCfg = japp;
        }

        if (jsys != null)
        {
            if (jsys["is_removeads"] != null && jsys["is_removeads"].AsInt > 0)
                AY_Data.SetInt("sys", "is_removeads", jsys["is_removeads"].AsInt, true);
            if (jsys["iap_v_hint"] != null)
                AY_ItemMgr.SetItemCount("hint", jsys["iap_v_hint"].AsInt, true);
            if (jsys["ver_cur"] != null)
                AY_Data.SetInt("sys", "cur_ver", jsys["ver_cur"].AsInt, true);
        }

        if (jlevelCfg != null)
        {
            int maxLevel = 1;
            if (jlevelCfg["level_config"]["levels"] != null)
            {
                foreach (JSONNode lj in jlevelCfg["level_config"]["levels"].Childs)
                {
                    if (lj["unlocked"] != null && lj["id"] != null)
                    {
                        // Level becomes the highest unlocked id and is never below 1; unlocked ids
                        // 1, 2 and 7 give 7, and a missing list gives 1.
                        if (lj["unlocked"].AsInt > 0 && lj["id"].AsInt > maxLevel)
                            maxLevel = lj["id"].AsInt;
                    }
                }
            }
            AY_Data.SetInt("apprecorder", "Level", maxLevel, true);
        }
        // Set even when no file decoded, so the transfer is not tried again.
        AY_Data.SetInt("corona_unity", "data_transfered", 1, true);
    }

}
