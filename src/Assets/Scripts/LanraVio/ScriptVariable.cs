/*
 * Holds shared string and number constants: scene names passed to level loading, PlayerPrefs keys
 * for login and settings, durations for card and chip motion, and atlas and widget names.
 */
namespace LanraVio
{
	public class ScriptVariable
	{
		/// <summary>
		/// Scene names handed to Application.LoadLevelAsync, as SettingPanel does for the guide and
		/// login scenes.
		/// </summary>
		public static string Scene_Loading = "scene_loading";
		public static string Scene_Login = "scene_login";
		public static string Scene_Lobby = "scene_lobby";
		public static string Scene_TableList = "scene_tablelist";
		public static string Scene_ContestList = "scene_contestlist";
		public static string Scene_Table = "scene_table";
		public static string Scene_Guide = "scene_guide";
		public static string Scene_Switch = "scene_switch";
		public static string Scene_SlotMachine = "SlotMachine";
		
		/// <summary>
		/// PlayerPrefs keys. SettingPanel.initData reads the settings keys, and its handlers write
		/// them.
		/// </summary>
		public static string key_playername = "playername";
		public static string key_playerpwd = "playerpwd";
		public static string key_settingMusic = "settingmusic";
		public static string key_settingEffect = "settingEffect";
		public static string key_settingVibra = "settingVibra";
		public static string key_settingChat = "settingChat";
		public static string key_settingMusicOn = "settingMusicOn";
		public static string key_settingEffectOn = "settingEffectOn";
		public static string key_autoLogin = "autoLogin";
		public static string key_isGuest = "isGuest";
		/// <summary>
		/// Unlike the static fields, these two are const, so they are fixed at compile time and
		/// cannot be reassigned at run time.
		/// </summary>
		public const string key_isGuest_Server = "key_isGuest_Server";
		public const string key_first_CG = "key_first_CG";
		
		/// <summary>
		/// Motion and fade durations for chips and cards.
		/// </summary>
		public static float chip_move_duration = 0.5f;
		public static float card_move_duration = 0.3f;
		public static float card_flip_duration = 0.5f;
		public static float card_fade_duration = 0.2f;
		public static float card_dispatch_duration = 0.5f;
		public static float main_card_move_up_down_duration = 0.1f;
		
		/// <summary>
		/// Atlas names and the name of the modal background widget.
		/// </summary>
		public static string Atlas_Table = "table";
		public static string Atlas_TableList_ContestList = "tablelist-contestlist";
		public static string Atlas_Slot_Machine = "slot_machine";
		public static string Atlas_Cards = "cards";
		public static string Modal_Widget_Name = "back_hua_ModalWidget";
	}
}
