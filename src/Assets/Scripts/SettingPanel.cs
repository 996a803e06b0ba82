/*
 * Holds the sound, vibration and chat settings in static fields and gives the settings popup its
 * handlers. initData loads the values once from PlayerPrefs. Each toggle and slider handler
 * updates the statics, writes them back to PlayerPrefs, and refreshes the on/off widgets. The
 * effective volumes go to SoundPresenter and to every active AudioSource. The music and effect
 * paths mirror each other, and a volume below 0.01 is treated as off.
 */
using UnityEngine;
using System.Collections;
using LanraVio;
using MTexasPokerUI;

public class SettingPanel : MonoBehaviour {

    public UISlider musiceSlider;
    public UISlider effectSlider;
    public GameObject vibraControl;
    public GameObject chatbanControl;
    public GameObject musicControl;
    public GameObject effectControl;
    public GameObject vibraOnControl;
    public GameObject chatbanOnControl;
    public GameObject musicOnControl;
    public GameObject effectOnControl;
	/// <summary>
	/// Static, so the values persist across panel instances; each on/off flag is 1 for on and 0 for
	/// off.
	/// </summary>
	public static float musicVolume = 0;
	public static float effectVolume = 0;
    public static int vibra = 0;
	public static int chatban = 0;
	public static int musicon = 0;
	public static int effecton = 0;
    /// <summary>
    /// Guards initData so the PlayerPrefs read happens only once per run.
    /// </summary>
    private static bool inited = false;

    /// <summary>
    /// The number of upcoming slider change callbacks to ignore. Code that sets a slider value
    /// itself raises the count first, so its own change is not handled as user input.
    /// </summary>
    private int setMusicCount = 0;
    private int setEffectCount = 0;
	
	public static void initData()
	{
		if (inited)
		{
			return;
		}
		
		// Defaults when no value is stored: both volumes 1, both sound switches on, vibration on,
		// chat ban off.
		effectVolume = PlayerPrefs.GetFloat(ScriptVariable.key_settingEffect, 1f);
		effecton = PlayerPrefs.GetInt (ScriptVariable.key_settingEffectOn, 1);
		
		musicVolume = PlayerPrefs.GetFloat(ScriptVariable.key_settingMusic, 1f);
		musicon = PlayerPrefs.GetInt (ScriptVariable.key_settingMusicOn, 1);
		
		vibra = PlayerPrefs.GetInt (ScriptVariable.key_settingVibra, 1);
		
		chatban = PlayerPrefs.GetInt (ScriptVariable.key_settingChat, 0);
		
		inited = true;
	}
	
	// Use this for initialization
	void Start () 
	{
		initData ();
	}
	
	public void updateUI()
	{
        // The two slider assignments below are meant to be absorbed by the counters rather than
        // processed as user changes.
        setMusicCount = 2;
        setEffectCount = 2;
        musiceSlider.value = SettingPanel.musicVolume;
        effectSlider.value = SettingPanel.effectVolume;
        updateEffectValue();
        updateMusicValue();
		updateGameVibra ();
		updateGameChat ();
	}
	
    public static SettingPanel CreateSettingPanel(Transform parent)
    {
        // Returns null if the prefab cannot be loaded or if AddChild returns nothing. If the
        // prefab lacks a SettingPanel, it logs and returns that null component.
        GameObject prefab = Resources.Load("prefabs/setting") as GameObject;
        if (prefab == null)
        {
            Debug.LogError("PropertyPopWIndow is null");
            return null;
        }
        else
        {
            Debug.Log("SettingPanel is not null");
        }
        GameObject objPanel = NGUITools.AddChild(parent.gameObject, prefab);
        if (objPanel != null)
        {
            SettingPanel dialog = objPanel.GetComponent<SettingPanel>();
            if (dialog != null)
            {
                objPanel.transform.localScale = Vector3.one;
                objPanel.transform.localPosition = Vector3.zero;
                // Adds the modal background; clickClose releases it again.
                UIUtils.CreateModalBack(objPanel);
            }
            else
            {
                Debug.LogError("dialog == null");
            }
            return dialog;
        }

        return null;
    }
	

    public void OnChangeMusicOnOff()
    {
        // Turning music off stores the current volume under the music key before zeroing the
        // static value and the slider.
        musicon = (musicon == 1 ? 0 : 1);
        if (musicon == 0)
        {
            updateOnOffButton(musicControl, musicon == 1);
            musicOnControl.transform.FindChild("Sprite").gameObject.SetActive(false);
            //记录未静音是的音量值
            PlayerPrefs.SetFloat(ScriptVariable.key_settingMusic, SettingPanel.musicVolume);
            SettingPanel.musicVolume = 0;
            musiceSlider.value = 0;
        }
        else
        {
            // Coming back on with a near-zero volume restores 0.5. The counter is set to 1 so the
            // slider callback from the next assignment is ignored.
            if (musicon == 1 && SettingPanel.musicVolume < 0.01)
            {
                SettingPanel.musicVolume = 0.5f;
                setMusicCount = 1;
                musiceSlider.value = 0.5f;
                PlayerPrefs.SetFloat(ScriptVariable.key_settingMusic, SettingPanel.musicVolume);
            }
            updateMusicValue();
            setMusicValue();
        }
        PlayerPrefs.SetInt(ScriptVariable.key_settingMusicOn, musicon);
        // Applies the new effective music volume, which is 0 while music is off.
        setMusicValue();
    }
    public void OnChangeEffectOnOff()
    {
        effecton = (effecton == 1 ? 0 : 1);
        if (effecton == 0)
        {
            updateOnOffButton(effectControl, effecton == 1);
            effectOnControl.transform.FindChild("Sprite").gameObject.SetActive(false);
            //记录未静音是的音量值
            PlayerPrefs.SetFloat(ScriptVariable.key_settingEffect, SettingPanel.effectVolume);
            SettingPanel.effectVolume = 0;
            effectSlider.value = 0;
        }
        else
        {
            // Same recovery as music: a near-zero effect volume becomes 0.5, and one slider
            // callback is ignored.
            if (effecton == 1 && SettingPanel.effectVolume < 0.01)
            {
                SettingPanel.effectVolume = 0.5f;
                setEffectCount = 1;
                effectSlider.value = 0.5f;
                PlayerPrefs.SetFloat(ScriptVariable.key_settingEffect, SettingPanel.effectVolume);
            }
            updateEffectValue();
        }
        PlayerPrefs.SetInt(ScriptVariable.key_settingEffectOn, effecton);
        setEffectValue();
    }

    public void OnChangeMusicValue()
    {
        // This call is consumed by a value the code set itself.
        if (setMusicCount > 0)
        {
            setMusicCount--;
            return;
        }
        SettingPanel.musicVolume = musiceSlider.value;
        // A drag below 0.01 counts as muting and switches music off. Any higher value switches it
        // back on, so the slider and the toggle stay in step.
        if (SettingPanel.musicVolume < 0.01)
        {
            SettingPanel.musicVolume = 0;
            if (musicon == 1)
            {
                musicon = 0;
                PlayerPrefs.SetInt(ScriptVariable.key_settingMusicOn, musicon);
                updateMusicValue();
            }
        }
        else
        {
            if (musicon == 0)
            {
                musicon = 1;
                PlayerPrefs.SetInt(ScriptVariable.key_settingMusicOn, musicon);
                updateMusicValue();
            }
        }
        Debug.Log("music value:" + SettingPanel.musicVolume.ToString());
        
        PlayerPrefs.SetFloat(ScriptVariable.key_settingMusic, SettingPanel.musicVolume);
        setMusicValue();
    }
    public void OnChangeEffectValue()
    {
        if (setEffectCount > 0)
        {
            setEffectCount--;
            return;
        }
        SettingPanel.effectVolume = effectSlider.value;
        if (SettingPanel.effectVolume < 0.01)
        {
            SettingPanel.effectVolume = 0;
            if (effecton == 1)
            {
                effecton = 0;
                PlayerPrefs.SetInt(ScriptVariable.key_settingEffectOn, effecton);
                updateEffectValue();
            }
        }
        else
        {
            if (effecton == 0)
            {
                effecton = 1;
                PlayerPrefs.SetInt(ScriptVariable.key_settingEffectOn, effecton);
                updateEffectValue();
            }
        }
        Debug.Log("effect value:" + SettingPanel.effectVolume.ToString());
        PlayerPrefs.SetFloat(ScriptVariable.key_settingEffect, SettingPanel.effectVolume);
        setEffectValue();
    }

    public void updateMusicValue()
    {
        // A near-zero volume forces the off state before the widgets are redrawn.
        if (SettingPanel.musicVolume < 0.01)
        {
            musicon = 0;
        }
        updateOnOffButton(musicControl, musicon == 1);
        musicOnControl.transform.FindChild("Sprite").gameObject.SetActive(musicon == 1);
    }

    public void updateEffectValue()
    {
        if (SettingPanel.effectVolume < 0.01)
        {
            effecton = 0;
        }
        updateOnOffButton(effectControl, effecton == 1);
        effectOnControl.transform.FindChild("Sprite").gameObject.SetActive(effecton == 1);
    }
	public void updateGameVibra()
	{
        updateOnOffButton(vibraControl, vibra == 1);
        vibraOnControl.transform.FindChild("Sprite").gameObject.SetActive(vibra == 1);
	}
	public void updateGameChat()
	{
        updateOnOffButton(chatbanControl, chatban == 1);
        chatbanOnControl.transform.FindChild("Sprite").gameObject.SetActive(chatban == 1);
	}

    private void updateOnOffButton(GameObject button, bool on)
    {
        // Expects every control passed in to carry an OnOffButton.
        OnOffButton onOffButton = button.GetComponent<OnOffButton>();
        onOffButton.bOn = on;
        onOffButton.updateOnOffButton();
    }

    private void setMusicValue()
    {
        float volume = SettingPanel.musicVolume;
        // Off overrides the stored volume without changing it.
        if (musicon == 0)
        {
            volume = 0;
        }
        SoundPresenter.Instance.setMusicValue(volume);
    }
    private void setEffectValue()
    {
        float volume = SettingPanel.effectVolume;
        if (effecton == 0)
        {
            volume = 0;
        }
        // Every active AudioSource gets the effect volume. If there are none, the method returns
        // before setMusicValue runs.
        AudioSource[] sources = NGUITools.FindActive<AudioSource>();
        if (sources == null || sources.Length == 0)
        {
            return;
        }
        else
        {
            foreach (AudioSource source in sources)
            {
                source.volume = volume;
            }
            // Applies the music volume again after the loop has set every active source.
            setMusicValue();
        }
    }

	public void clickVibra(){
		vibra = vibra == 1 ? 0 : 1;
		PlayerPrefs.SetInt (ScriptVariable.key_settingVibra, vibra);
		if(vibra == 1){
			// Vibrates once as feedback when vibration is turned on.
			Handheld.Vibrate();
		}
		updateGameVibra ();
	}

	public void clickChatBan(){
		chatban = chatban == 1 ? 0 : 1;
		PlayerPrefs.SetInt(ScriptVariable.key_settingChat, chatban);
		updateGameChat();
	}
	
	public void clickGameHelper(){
        //切换场景时管理器,电台置空
        MTexasPokerUI.TablePresenter.Instance.TableScene = null;
        MTexasPokerUI.TablePresenter.Instance.TableConnection = null;
        // Runs before the guide scene load starts.
        Scene_Guide.setCG(false);
        StartCoroutine(SwitchSceneGuide());
	}
    private IEnumerator SwitchSceneGuide()
    {
        async = Application.LoadLevelAsync(ScriptVariable.Scene_Guide);
        yield return async;
    }
	public void clickQuitButton () {
        // Shows the loading overlay before the login scene begins loading.
        CommonLoading.ShowCommonLoading(transform);
        StartCoroutine(SwitchSceneLogin());
	}
    private IEnumerator SwitchSceneLogin()
    {
        // Clears the lobby connection reference before leaving for the login scene.
        MTexasPokerUI.LobbyPresenter.Instance.LobbyConnection = null;
        async = Application.LoadLevelAsync(ScriptVariable.Scene_Login);
        yield return async;
    }
    public void clickClose()
    {
        // Destroy takes effect at the end of the frame, so the object is still valid for
        // ReleaseModalBack.
        GameObject.Destroy(this.gameObject);
        UIUtils.ReleaseModalBack(this.gameObject);
    }
    private AsyncOperation async;
    
    public void OnContractus()
    {
        GameObject prefab = Resources.Load("prefabs/lian_xi") as GameObject;
        // The contact popup goes under the object named "UI Root", and this panel then closes
        // itself.
        GameObject obj = NGUITools.AddChild(GameObject.Find("UI Root").gameObject, prefab);
        if (obj != null)
        {
            obj.name = prefab.name;
            obj.transform.localScale = new Vector3(1f, 1f, 1f);
            obj.transform.localPosition = Vector3.zero;
        }
        this.clickClose();
    }
	
}
