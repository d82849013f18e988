using System;
using RalbeVex.Public;

public static class NotificationMgr
{
    const int DAILY_ID = 1;
    const int DAILY_HOUR = 20;

    // A registered player gets the daily reminder at the next DAILY_HOUR o'clock (rescheduled each start).
    public static void Init()
    {
        if (AY_Notification.IsLocalRegistered() < 2) return; // 1 is only "asked", 2 "registered"
        DateTime at = DateTime.Today.AddHours(DAILY_HOUR);
        if (at <= DateTime.Now) at = at.AddDays(1);
        AY_Notification.ScheduleLocal(DAILY_ID, AY_Localization.GetText("DailyReminder"), at);
    }
}
