/*
 * Persistent audio singleton. It plays background music on one AudioSource, looping effects on a
 * second, and one-shot effects on a pair of sources so that two short clips can overlap. Sources
 * are created on first use. Each play call first checks the player's music or sound flag in
 * PlayerData. Scene loads pick the menu or mission track from SceneSwitcher's current scene, and
 * the combined cues use coroutines that play a second clip after a short delay.
 */
using UnityEngine;
using System.Collections;
using QuavaVan;


public class AudioManager : MonoBehaviour
{

    public AudioClip bgm_menu;
    public AudioClip bgm_mission;

    public AudioClip sfx_airscrew;
    public AudioClip sfx_breath;

    public AudioClip sfx_btn_click;
    public AudioClip sfx_btn_enter;
    public AudioClip sfx_btn_unlock;
    public AudioClip sfx_btn_upgrade;

    public AudioClip sfx_cloth;
    public AudioClip sfx_cross;
    public AudioClip sfx_shotheavy;

    public AudioClip sfx_gold;
    public AudioClip sfx_lose;
    public AudioClip sfx_pity;
    public AudioClip sfx_reward;
    public AudioClip sfx_success;
    public AudioClip sfx_win;

    public AudioClip sfx_speedup;

    /// <summary>
    /// Added lazily by PlayOrContinueMusic or UpdateMusicStatus at volume 0.5. It is the only
    /// source StopAllMusic pauses.
    /// </summary>
    AudioSource musicSource;            //场景背景音乐音效
    /// <summary>
    /// Shared by every looping effect, so PlayClothLoop and PlayAirscrew replace each other's clip,
    /// and either Stop method silences whichever loop is playing.
    /// </summary>
    AudioSource loopSoundSource;        //循环音效
    /// <summary>
    /// The two one-shot sources are picked in PlaySound so that a new effect does not cut off one
    /// that is still playing, where possible.
    /// </summary>
    AudioSource noLoopSoundSource01;    //非循环音效
    AudioSource noLoopSoundSource02;    //非循环音效


    private static AudioManager _instance;
    /// <summary>
    /// Uses the scene's existing AudioManager if there is one; otherwise instantiates the prefab at
    /// Resources "Audio/AudioManager". That prefab's Awake runs during Instantiate and also
    /// registers itself.
    /// </summary>
    public static AudioManager Instance
    {
        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType(typeof(AudioManager)) as AudioManager;
                if (!_instance)
                {
                    var go = Instantiate(Resources.Load("Audio/AudioManager")) as GameObject;
                    _instance = go.GetComponent<AudioManager>();
                }
            }
            return _instance;
        }
    }

    void Awake()
    {

        // A second copy, for example one placed in a reloaded scene, destroys itself at once so
        // only the persistent first instance keeps playing.
        if (_instance != null && _instance != this)
        {
            DestroyImmediate(gameObject);
            return;
        }

        _instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void OnLevelWasLoaded(int level)
    {
        // Build index 0 pauses the music and stops the loop source; any other scene starts or
        // continues its track.
        if (level == 0)
        {
            StopAllMusic();
        }
        else
        {
            PlayOrContinueMusic();
        }
    }


    //停止音乐
    public void StopAllMusic()
    {
        if (musicSource)
        {
            musicSource.Pause();
        }

        if (loopSoundSource)
        {
            loopSoundSource.Stop();
        }
    }

    //停止音响
    void StopAllSound()
    {
    }

    //场景音乐逻辑部分
    public void PlayOrContinueMusic()
    {

        // Start and select scenes share bgm_menu and the three game scenes share bgm_mission.
        // Moving between two scenes with the same clip keeps it going instead of restarting it.
        // Scenes not listed leave the music untouched.
        switch (MSingleton<SceneSwitcher>.Instance.CurrScene)
        {

            case SceneEnum.StartScene:
                PlayOrContinueMusic(bgm_menu);
                break;

            case SceneEnum.SelectScene:
                PlayOrContinueMusic(bgm_menu);
                break;

            case SceneEnum.Game_GreenMountain:
                PlayOrContinueMusic(bgm_mission);
                break;

            case SceneEnum.Game_SnowMountain:
                PlayOrContinueMusic(bgm_mission);
                break;

            case SceneEnum.Game_Volcano:
                PlayOrContinueMusic(bgm_mission);
                break;

        }

    }

    void PlayOrContinueMusic(AudioClip clip, bool loopFlag = true)
    {
        if (!musicSource)
        {
            musicSource = gameObject.AddComponent<AudioSource>();
            musicSource.playOnAwake = false;
            musicSource.volume = 0.5f;
        }
        // When music is off, the source is still created and its loop flag set, but nothing is
        // played.
        musicSource.loop = loopFlag;

        if (MSingleton<PlayerData>.Instance.isMusicON)
        {
            // A different clip replaces the current one and starts. The same clip is only played
            // again if it is not already playing.
            if (musicSource.clip != clip)
            {
                musicSource.clip = clip;
                musicSource.Play();
            }
            else
            {
                if (!musicSource.isPlaying)
                {
                    musicSource.Play();
                }
            }
        }
    }

    public void UpdateMusicStatus(bool musicOn)
    {
        // Turning music on relies on PlayOrContinueMusic, which plays only while PlayerData's
        // isMusicON is true. The flag therefore needs to be updated before this call.
        if (musicOn)
        {
            if (!musicSource)
            {
                musicSource = AddAudioSource(gameObject, 0, true, false, 0.5f);
            }
            PlayOrContinueMusic();
        }
        else
        {
            if (musicSource)
            {
                musicSource.Stop();
            }
        }
    }


    AudioSource AddAudioSource(GameObject go, int priority = 0, bool loopFlag = false, bool playOnAwake = false, float volume = 0.5f)
    {
        AudioSource audio = go.AddComponent<AudioSource>();
        audio.playOnAwake = playOnAwake;
        audio.volume = volume;
        audio.loop = loopFlag;
        audio.priority = priority;
        return audio;
    }

    public void UpdateSoundStatus(bool soundOn)
    {
        // Turning sound on only pre-creates the three effect sources. Turning it off stops them
        // but keeps them for reuse.
        if (soundOn)
        {
            if (!loopSoundSource)
            {
                loopSoundSource = AddAudioSource(gameObject, 0, true);
            }

            if (!noLoopSoundSource01)
            {
                noLoopSoundSource01 = AddAudioSource(gameObject, 0, false);
            }

            if (!noLoopSoundSource02)
            {
                noLoopSoundSource02 = AddAudioSource(gameObject, 0, false);
            }
        }
        else
        {
            if (loopSoundSource)
            {
                loopSoundSource.Stop();
            }

            if (noLoopSoundSource01)
            {
                noLoopSoundSource01.Stop();
            }

            if (noLoopSoundSource02)
            {
                noLoopSoundSource02.Stop();
            }
        }
    }


    void PlaySound(AudioClip sound, bool loopFlag, float volum = 0.5f, bool replay = true)
    {
        if (MSingleton<PlayerData>.Instance.isSoundON)
        {
            if (loopFlag)
            {
                if (!loopSoundSource)
                {
                    // The 0.2 volume given here is overwritten by volum on the next line.
                    loopSoundSource = AddAudioSource(gameObject, 0, true, false, 0.2f);
                }
                loopSoundSource.volume = volum;

                if (loopSoundSource.clip != sound)
                {
                    loopSoundSource.clip = sound;
                    loopSoundSource.Play();
                }
                else
                {
                    if (!loopSoundSource.isPlaying)
                    {
                        loopSoundSource.Play();
                    }
                }
            }
            else
            {
                if (!noLoopSoundSource01)
                {
                    noLoopSoundSource01 = AddAudioSource(gameObject, 0, false);
                }

                if (!noLoopSoundSource02)
                {
                    noLoopSoundSource02 = AddAudioSource(gameObject, 0, false);
                }

                // Source 01 is used when it is idle, or when 02 is busy. Otherwise 02 takes the
                // clip. Both idle: 01. 01 busy, 02 idle: 02. Both busy: 01 is restarted with the
                // new clip.
                if (noLoopSoundSource02.isPlaying || (!noLoopSoundSource01.isPlaying))
                {
                    noLoopSoundSource01.volume = volum;
                    if (noLoopSoundSource01.clip != sound)
                    {
                        noLoopSoundSource01.clip = sound;
                        noLoopSoundSource01.Play();
                    }
                    else
                    {
                        // Play on a source that already holds this clip restarts it, so repeated
                        // clicks retrigger rather than being ignored.
                        noLoopSoundSource01.Play();
                    }
                }
                else
                {
                    noLoopSoundSource02.volume = volum;
                    if (noLoopSoundSource02.clip != sound)
                    {
                        noLoopSoundSource02.clip = sound;
                        noLoopSoundSource02.Play();
                    }
                    else
                    {
                        noLoopSoundSource02.Play();
                    }
                }
            }
        }
    }

    public void PlaySpeedUp()
    {
        PlaySound(sfx_speedup, false);
    }

    public void PlaySpeedUpRingSound()
    {
        StartCoroutine(I_PlaySpeedUpRingSound());
    }

    /// <summary>
    /// The 0.3 s gap lets the cross sound start on one one-shot source before the speed-up clip
    /// takes the other.
    /// </summary>
    IEnumerator I_PlaySpeedUpRingSound()
    {
        PlayCross();
        yield return new WaitForSeconds(0.3f);
        PlaySpeedUp();
    }


    public void PlayShotHeavy()
    {
        PlaySound(sfx_shotheavy, false);
    }


    public void PlayCloth()
    {
        // Cloth effects are played at full volume 1, where other effects use the default 0.5.
        PlaySound(sfx_cloth, false, 1f);
    }

    public void PlayClothLoop()
    {
        PlaySound(sfx_cloth, true, 1f);
    }

    public void StopClothLoop()
    {
        if (loopSoundSource)
        {
            loopSoundSource.Stop();
        }
    }

    public void PlayBreath()
    {
        PlaySound(sfx_breath, false);
    }


    public void PlayCross()
    {
        PlaySound(sfx_cross, false);
    }


    public void PlayAirscrew()
    {
        PlaySound(sfx_airscrew, true);
    }

    public void StopAirscrew()
    {
        if (loopSoundSource)
        {
            loopSoundSource.Stop();
        }
    }


    public void PlayBtnClick()
    {
        PlaySound(sfx_btn_click, false);
    }


    public void PlayBtnClikAndEnter()
    {
        StartCoroutine(I_PlayBtnClikAndEnter());
    }

    public void PlayEnter()
    {
        PlaySound(sfx_btn_enter, false);
    }

    IEnumerator I_PlayBtnClikAndEnter()
    {
        PlayBtnClick();
        yield return new WaitForSeconds(0.3f);
        PlayEnter();
    }

    public void PlayBtnClickAndUnlock()
    {
        StartCoroutine(I_PlayBtnClikcAndUnlock());
    }

    public void PlayUnlock()
    {
        PlaySound(sfx_btn_unlock, false);
    }

    IEnumerator I_PlayBtnClikcAndUnlock()
    {
        PlayBtnClick();
        yield return new WaitForSeconds(0.3f);
        PlayUnlock();
    }

    public void PlayBtnClickAndUpgrade()
    {
        StartCoroutine(I_PlayBtnClickAndUpgrade());
    }

    public void PlayUpgrade()
    {
        PlaySound(sfx_btn_upgrade, false);
    }

    IEnumerator I_PlayBtnClickAndUpgrade()
    {
        PlayBtnClick();
        yield return new WaitForSeconds(0.3f);
        PlayUpgrade();
    }

    /// <summary>
    /// Plays sfx_win, then sfx_gold 0.5 s later. The sfx_reward clip is played only by PlayReward.
    /// </summary>
    public void PlayWinAndReward()
    {
        StartCoroutine(I_PlayWinAndReward());
    }

    public void PlayWin()
    {
        PlaySound(sfx_win, false);
    }

    IEnumerator I_PlayWinAndReward()
    {
        PlayWin();
        yield return new WaitForSeconds(0.5f);
        PlayGold();
    }


    public void PlayLose()
    {
        PlaySound(sfx_lose, false);
    }

    public void PlaySuccess()
    {
        PlaySound(sfx_success, false);
    }

    public void PlayPity()
    {
        PlaySound(sfx_pity, false);
    }

    public void PlayReward()
    {
        PlaySound(sfx_reward, false);
    }


    public void PlayGold()
    {
        PlaySound(sfx_gold, false);
    }
}
