/*
 * Plays looping background music on an AudioSource on this component's object, and sound effects
 * on separate sources. On/off flags and volumes come from PlayerPrefs keys in ScriptVariable.
 * Awake publishes the component as Instance. Play, setMusicValue and resetBackgroundMusicVolume
 * drive the single music source, while the static PlaySoundEffect overloads can play on any
 * GameObject.
 */
using UnityEngine;
using LanraVio;
using MTexasPokerFrame;

namespace MTexasPokerUI
{
		public class SoundPresenter : MonoBehaviour
		{
				public static SoundPresenter Instance;
                private AudioSource music;
                private string currentMusicName = string.Empty;
			private void Awake ()
				{
						Instance = this;
				}
			
			/// <summary>
			/// Lets other code tell whether a given source is the background music source.
			/// </summary>
			public bool checkAudioSource(AudioSource source){
				return source == music;
			}
			
			public void Play (string soundPath)
				{
			//设置是否播放音乐：播放 1；不播放 0
			int on = PlayerPrefs.GetInt (ScriptVariable.key_settingMusicOn, 1);
			
			if (on == 0) {
				return;
			}
			
			
						// Reuses an AudioSource already on the object; only a newly added one gets
						// loop and playOnAwake set, so an existing one keeps its own settings.
						if (music == null) {
							music = this.gameObject.GetComponent<AudioSource> ();
							if (music == null) {
							music = this.gameObject.AddComponent <AudioSource> ();
							music.playOnAwake = true;
							music.loop = true;//round play
									}
								}
			
						if (music != null) {
                            // Asking for the current track again is a no-op and does not restart
                            // it. The name is recorded before loading, so a path that fails to
                            // load is still treated as current.
                            if (this.currentMusicName.Equals(soundPath)) return;
                            currentMusicName = soundPath;
                                if (music.isPlaying) 
									{
											music.Stop ();
									}
                                // A path with no AudioClip leaves clip null.
                                AudioClip clip = Resources.Load(soundPath) as AudioClip;
								music.clip = clip;
									music.volume = PlayerPrefs.GetFloat(ScriptVariable.key_settingMusic, 1);
								
								music.Play ();
						}

				}
			
		/// <summary>
		/// Volume comes from SettingPanel's statics and is 0 when musicon is not 1; playback is
		/// neither stopped nor started here.
		/// </summary>
		public void resetBackgroundMusicVolume(GameObject  obj)
		{
				if ( music == null)
						return;
				float muscisValume;
				if(SettingPanel.musicon==1)
				{
					muscisValume=SettingPanel.musicVolume;
				}
				else
				{
					muscisValume=0;
				}
				music.volume=muscisValume;
		}
			
		public void setMusicValue(float musicVolume)
		{
			if (music != null) {
				music.volume = musicVolume;
				
				// A positive volume resumes a stopped source, and 0 stops it.
				if (musicVolume > 0) {
					if (!music.isPlaying) {
						music.Play ();
					}
				} else {
					if (music.isPlaying == true) {
						music.Stop ();
					}
				}
			} else {
				// With no music source yet, a positive volume starts the track for the current
				// view: Zesu_score1 in Slot, music13 elsewhere. Play's own on/off setting still
				// applies.
				if(musicVolume>0){
			  VIEW_PLACE place = PuppetMaster.Instance.ViewPlace;
				if(place == VIEW_PLACE.Slot)
				{
					Play("sound/Zesu_score1");
				}
				else
				{
					Play("sound/music13");
                    
                }
				}
				}
						
		}

		private GameObject effectObject;//音效用自己的AudioSource，不占用背景音乐的
		public AudioSource PlaySoundEffect (string soundPath)
				{
						// Created once as a child of this object and reused for all effects played
						// through this overload.
						if (effectObject == null) {
							effectObject = new GameObject ("Sound Effect");
							effectObject.transform.parent = this.transform;
						}
						return PlaySoundEffect (soundPath, effectObject);
				}
			
			private static bool isEffectOn(){
				return 1 == PlayerPrefs.GetInt (ScriptVariable.key_settingEffectOn, 1);
			}
			
			
		public static AudioSource PlaySoundEffect (string soundPath, GameObject gameObject)
				{
					return PlaySoundEffect(soundPath, gameObject, false);
			
				}
			
			/// <summary>
			/// Returns null when effects are off. Otherwise it reuses or adds a source, loads the
			/// clip, applies volume and loop and plays it, then passes the source to PlayEffect.
			/// PlayEffect re-checks the setting, reapplies the volume and restarts playback.
			/// </summary>
			public static AudioSource PlaySoundEffect (string soundPath, GameObject gameObject, bool loop)
				{
					
			if (!isEffectOn ()) {
				return null;
			}


					 AudioSource effect = gameObject.GetComponent<AudioSource> ();
						if (effect == null) {
							effect = gameObject.AddComponent <AudioSource> ();
							effect.playOnAwake = false;
						}

					if (effect != null) {
							if (effect.isPlaying) 
								{
									effect.Stop ();
								}

						AudioClip clip = Resources.Load (soundPath) as AudioClip;
								
		effect.volume = PlayerPrefs.GetFloat(ScriptVariable.key_settingEffect, 1);

						effect.clip = clip;//from resource load
							effect.loop = loop;
							effect.Play ();
						}
						return PlayEffect (effect);
				}
			
		/// <summary>
		/// A null source, or effects turned off, returns the source untouched without playing.
		/// </summary>
		public static AudioSource PlayEffect(AudioSource audioSource)
		{
						if (audioSource != null && isEffectOn())
			{
					if (audioSource.isPlaying) 
						{
							audioSource.Stop ();
						}

				audioSource.volume = PlayerPrefs.GetFloat(ScriptVariable.key_settingEffect, 1);
	
							audioSource.Play ();
				}
				return audioSource;
			}
			
		}
}
