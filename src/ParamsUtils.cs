/*
 * Holds built-in fallbacks for parameter keys; callers pass GetDefault's result as the default of
 * an AY_Data lookup.
 */
using System;
using System.Collections.Generic;

// Defaults of the remote (appparams) and game (gameparams) parameters.
public static class ParamsUtils
{
	static readonly Dictionary<string, object> s_Defaults = new Dictionary<string, object>
	{
		{ "sol_cost_hint", 3 },
		{ "dp_reward_hint", 1 },
		{ "rv_reward", 1 },
		{ "dp_ad", 0 },
		{ "dp_ad_btn", 1 },
		{ "sa_gift_hint", 2 },
		{ "qu_reward", 3 },
		{ "nt_gift_hint", 3 },
		{ "init_hint", 3 },
		{ "tutorial_levels", "1" },
		{ "level_size_prompt", "2-3" },
		{ "nt_reqshown_ver", "400-500" },
	};

	public static T GetDefault<T>(string key)
	{
		object v;
		// An unknown key gives default(T), such as 0 or null; a known value is converted, so
		// GetDefault<string>("init_hint") gives "3".
		return s_Defaults.TryGetValue(key, out v) ? (T)Convert.ChangeType(v, typeof(T)) : default(T);
	}
}
