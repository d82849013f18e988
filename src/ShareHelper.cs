/*
 * Wraps Facebook and Twitter sharing and records reward flags in the player's "apprecorder" data.
 */
using UnityEngine;
using RalbeVex.Public;

public class ShareHelper {

    public static void Share(Platform platform = Platform.Facebook, bool hasReward = false, System.Action<bool,bool> callback = null) {
        if (platform == Platform.Facebook) {
            // Without a reward, the callback runs immediately with (true, false) and does not wait
            // for the share result.
            if (!hasReward) {
                AY_Facebook.Share();
				if(callback != null){
					callback(true, false);
				}
            } else {
                // With a reward, only a successful share sets the flag and calls back with (true,
                // true). A failed share never invokes the callback.
                AY_Facebook.Share((success) => {
                    if (success) {
                        GameApp.player.SetMeData<bool>("apprecorder", "FBShare", true);
						if(callback != null){
							callback(true, true);
						}
                    }
                });
            }
        } else if (platform == Platform.Twitter) {
			if (!hasReward) {
                RalbeVex.Public.AY_Share.ShareWithTwitter(AY_Localization.GetText("TwitterShareMessage"));
				if(callback != null){
					callback(true, false);
				}
            } else {
                RalbeVex.Public.AY_Share.ShareWithTwitter(AY_Localization.GetText("TwitterShareMessage"), (success) => {
                    if (success) {
                        GameApp.player.SetMeData<bool>("apprecorder", "TwitterShare", true);
						if(callback != null){
							callback(true, true);
						}
                    }
                });
            }
        }
    }

	/// <summary>
	/// Rewards only the first successful share of each stage, tracked under a key such as
	/// "ShareIndex3" for stage 3. The callback always runs and reports success and whether the
	/// reward was granted.
	/// </summary>
	public static void ShareStage(Platform platform = Platform.Facebook, int stageIndex =1, System.Action<bool,bool> callback = null){
		if(platform == Platform.Twitter){
			RalbeVex.Public.AY_Share.ShareWithTwitter(AY_Localization.GetText("TwitterShareMessage"), (success) => {
				bool isAddReward = false;
				if (success && !GameApp.player.GetMeData<bool>("apprecorder", "ShareIndex" + stageIndex)) {
					GameApp.player.SetMeData<bool>("apprecorder", "ShareIndex" +  stageIndex, true);
					isAddReward = true;
				}
				if(callback != null){
					callback(success, isAddReward);
				}
			});
		}else if(platform == Platform.Facebook){
			AY_Facebook.Share((success) => {	
				bool isAddReward = false;
				if (success && !GameApp.player.GetMeData<bool>("apprecorder", "ShareIndex" + stageIndex)) {
					GameApp.player.SetMeData<bool>("apprecorder", "ShareIndex" +  stageIndex, true);
					isAddReward = true;
				}
				if(callback != null){
					callback(success, isAddReward);
				}	
			});
		}
	}
    public enum Platform {
        Facebook,
        Twitter,
    }
}
