/*
 * Runs Facebook-bound actions only when logged in with a network: ShowLeaderBoard and
 * ShowInviteDlg run theirs at once, or store it and open FBDialog. ConnectFBAndDoStackedOperation
 * logs in with the view manager disabled under a loading HUD; on success it raises onFBConnect and
 * runs the stored action once, on failure it opens FBFailedDialog and keeps the action for
 * TryAgain.
 */
using System;
using AYUI.UIFrame;
using RalbeVex.Public;
using UnityEngine;
using UnityEngine.Events;

public static class FBHelper
{
    public static UnityEvent onFBConnect = new UnityEvent();
    public static UnityEvent onFBDisconnect = new UnityEvent();

    // What the player asked for before connecting; run once a connect succeeds.
    static Action stackedOperation;

    public static class FBConnector
    {
        public static bool CheckConnectedAndReach()
        {
            return AY_Facebook.IsLoggedIn && Application.internetReachability != NetworkReachability.NotReachable;
        }
    }

    public static void ShowLeaderBoard()
    {
        DoConnected(() => AY_ViewManager.main.GotoScreenForward("LeaderBoardScreen"));
    }

    public static void ShowInviteDlg()
    {
        DoConnected(() => AY_ViewManager.main.PopupDialogByDef("InviteDialog"));
    }

    static void DoConnected(Action op)
    {
        if (FBConnector.CheckConnectedAndReach())
        {
            // A direct run drops any older stored action, so a later login does not replay it.
            stackedOperation = null;
            op();
        }
        else
        {
            stackedOperation = op;
            AY_ViewManager.main.PopupDialogByDef("FBDialog");
        }
    }

    public static void ConnectFBAndDoStackedOperation()
    {
        AY_ViewManager.main.SetDisable();
        AY_ViewManager.SetLoadingHud(true, 8f);
        AY_Facebook.Login(success =>
        {
            AY_ViewManager.main.SetEnable();
            AY_ViewManager.SetLoadingHud(false, 8f);
            if (!success)
            {
                AY_ViewManager.main.PopupDialogByDef("FBFailedDialog");
                return;
            }
            onFBConnect.Invoke();
            // Taken and cleared before it runs, so the stored action runs once.
            Action op = stackedOperation;
            stackedOperation = null;
            if (op != null) op();
        });
    }

    public static void TryAgain()
    {
        ConnectFBAndDoStackedOperation();
    }

    public static void DisConnectFB()
    {
        AY_Facebook.Logout();
        onFBDisconnect.Invoke();
    }
}
