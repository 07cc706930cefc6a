/*
 * Plays sound effects through pooled AudioSources on this GameObject and drives one looping rocket
 * source whose volume coroutines fade in and out. Each clip name maps to a list of sources. A call
 * reuses the first idle source, and only loads the clip and adds another source when none is idle
 * and only is false. A sound volume below 0.5 suppresses every new effect. init must run first,
 * because it creates the rocket source that the other rocket methods use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    private readonly Dictionary<string, List<AudioSource>> dicAudioSources = new();
    /// <summary>
    /// Per clip name, true means the throttled playSound overload may play it again; false while
    /// its cooldown timer runs.
    /// </summary>
    private Dictionary<string, bool> soundtime = new();
    private AudioSource bgmAS;

    public float soundVolume = 1;

    public void init()
    {
        bgmAS = gameObject.AddComponent<AudioSource>();
        bgmAS.loop = true;
        // Not awaited, so init returns before the clip is loaded; the source then starts playing
        // silently at volume 0.
        setHuoJian();
    }

    private async Task setHuoJian()
    {
        var clip = await sm.res.loadAudioClip("huojian");
        bgmAS.volume = 0;
        bgmAS.clip = clip;
        bgmAS.Play();
    }

    public void playHuoJian()
    {
        // stopHuoJian's fade ends by stopping the source.
        if (!bgmAS.isPlaying) bgmAS.Play();
        // Raises the volume 0.01 per frame up to the account sound volume, e.g. from 0 to 1 in
        // about 100 frames.
        StartCoroutine(StartMusic(bgmAS, gm.account.soundVolume));
    }

    public void stopHuoJian()
    {
        StartCoroutine(FadeMusic(bgmAS));
    }

    public async void playSound(string clipName, bool only = true)
    {
        if (gm.account.soundVolume < 0.5)
        {
            return;
        }

        if (dicAudioSources.ContainsKey(clipName))
        {
            foreach (var t in dicAudioSources[clipName])
            {
                // Reusing idle sources keeps repeated calls from adding a new component each time.
                if (!t.isPlaying)
                {
                    t.volume = soundVolume * gm.account.soundVolume;
                    t.Play();
                    return;
                }
            }

            // With only true and every pooled source busy, the call is dropped rather than played
            // over another copy.
            if (only)
                return;
        }

        // The new source joins the pool only after the load finishes, so calls made during the
        // load don't see it.
        var clip = await sm.res.loadAudioClip(clipName);
        var t1 = gameObject.AddComponent<AudioSource>();
        t1.clip = clip;
        t1.loop = false;
        t1.volume = soundVolume * gm.account.soundVolume;
        t1.Play();
        if (dicAudioSources.ContainsKey(clipName))
            dicAudioSources[clipName].Add(t1);
        else
        {
            var t2 = new List<AudioSource>();
            t2.Add(t1);
            dicAudioSources[clipName] = t2;
        }
    }

    //循环的声音
    public async void playSoundLoop(string clipName, bool only = true)
    {
        if (gm.account.soundVolume < 0.5)
        {
            return;
        }

        if (dicAudioSources.ContainsKey(clipName))
        {
            foreach (var t in dicAudioSources[clipName])
            {
                if (!t.isPlaying)
                {
                    t.volume = soundVolume * gm.account.soundVolume;
                    Debug.Log("old");
                    t.Play();
                    return;
                }
            }

            if (only)
                return;
        }

        Debug.Log("new");
        var clip = await sm.res.loadAudioClip(clipName);
        var t1 = gameObject.AddComponent<AudioSource>();
        t1.clip = clip;
        t1.loop = true;
        t1.volume = soundVolume * gm.account.soundVolume;
        t1.Play();
        if (dicAudioSources.ContainsKey(clipName))
            dicAudioSources[clipName].Add(t1);
        else
        {
            var t2 = new List<AudioSource>();
            t2.Add(t1);
            dicAudioSources[clipName] = t2;
        }
    }

    public async void playSoundLoopFade(string clipName, bool only = true, float volume = 1)
    {
        if (gm.account.soundVolume < 0.5)
        {
            return;
        }

        if (dicAudioSources.ContainsKey(clipName))
        {
            foreach (var t in dicAudioSources[clipName])
            {
                if (!t.isPlaying)
                {
                    t.volume = 0;
                    // The fade starts at 0 and stops at the account sound volume scaled by volume,
                    // e.g. 0.8 * 0.5 = 0.4 after about 40 frames.
                    StartCoroutine(StartMusic(t, gm.account.soundVolume * volume));
                    t.Play();
                    return;
                }
            }

            if (only)
                return;
        }

        var clip = await sm.res.loadAudioClip(clipName);
        var t1 = gameObject.AddComponent<AudioSource>();
        t1.clip = clip;
        t1.loop = true;
        t1.volume = 0;
        StartCoroutine(StartMusic(t1, gm.account.soundVolume * volume));
        t1.Play();
        if (dicAudioSources.ContainsKey(clipName))
            dicAudioSources[clipName].Add(t1);
        else
        {
            var t2 = new List<AudioSource>();
            t2.Add(t1);
            dicAudioSources[clipName] = t2;
        }
    }

    public void playSound(string clipName, float time)
    {
        if (gm.account.soundVolume < 0.5)
        {
            return;
        }

        if (soundtime.ContainsKey(clipName))
        {
            // The first call for a name takes the else branch. Later calls play only after the
            // delay timer has set the flag back to true, so a clip plays at most once per time
            // span.
            if (soundtime[clipName])
            {
                soundtime[clipName] = false;
                // Goes to the pooled overload with only true, so a fully busy pool still
                // suppresses the sound after the cooldown.
                playSound(clipName);
                sm.delay.AddTimeTask(() => { soundtime[clipName] = true; }, time);
            }
        }
        else
        {
            soundtime[clipName] = false;
            playSound(clipName);
            sm.delay.AddTimeTask(() => { soundtime[clipName] = true; }, time);
        }
    }

    public void StopSound(string clipName, bool fade = true)
    {
        if (dicAudioSources.ContainsKey(clipName))
        {
            // Only the first playing source for the name is stopped or faded; any others keep
            // playing.
            foreach (var t in dicAudioSources[clipName])
            {
                if (t.isPlaying)
                {
                    //瞬间停止
                    if (!fade || t.volume == 0)
                    {
                        t.Stop();
                        return;
                    }

                    StartCoroutine(FadeMusic(t));
                    return;
                }
            }
        }
    }

    private IEnumerator FadeMusic(AudioSource item)
    {
        while (true)
        {
            // Drops 0.05 per frame, so a full-volume source goes silent in about 20 frames before
            // Stop.
            item.volume -= 0.05f;
            if (item.volume <= 0f)
                break;
            yield return null;
        }

        item.Stop();
    }

    private IEnumerator StartMusic(AudioSource item, float endVoice)
    {
        while (true)
        {
            // Ends at the first step that reaches endVoice, so the final volume can exceed it by
            // less than 0.01.
            item.volume += 0.01f;
            if (item.volume >= endVoice)
                break;
            yield return null;
        }
    }

    /// <summary>
    /// The music setting mutes or unmutes the looping source; its volume is the rocket's, left to
    /// playHuoJian and stopHuoJian.
    /// </summary>
    public void setBGMVolume()
    {
        bgmAS.mute = gm.account.musicVolume == 0;
    }

    /// <summary>
    /// 恢复声音
    /// </summary>
    public void resumeBGM()
    {
        if (bgmAS)
        {
            bgmAS.Play();
            // Sets the music-setting volume directly, without the fade that playHuoJian uses.
            bgmAS.volume = gm.account.musicVolume;
        }
    }
}
