using UnityEngine;
using System.Collections;

public class PlayMusic : MonoBehaviour
{
    public AudioSource source;

    /// <summary>
    /// 大厅背景音乐播放器
    /// </summary>
    public AudioSource HOFAudio;

    /// <summary>
    /// 大厅背景音乐片段集
    /// </summary>
    public AudioClip[] battleClip;

    private float curVolumn = 0.8f;

    private int index;

    private float oldVolumn;

    /// <summary>
    /// Static handle set in Awake; the last instance to wake wins.
    /// </summary>
    public static PlayMusic i;

    private void Awake()
    {
        i = this;
    }

    //背景音乐开关
    public void enablePlayMusic(bool bTrue)
    {
        // One switch drives music, sound and garage music together, and also mutes the global
        // listener.
        source.enabled = bTrue;

        if (bTrue)
        {
            GameServer.i.cfg.bOpenMusic = true;
            GameServer.i.cfg.bOpenSound = true;
            GameServer.i.cfg.bOpenGarageMusic = true;
            AudioListener.volume = 1;
        }
        else
        {
            GameServer.i.cfg.bOpenMusic = false;
            GameServer.i.cfg.bOpenSound = false;
            GameServer.i.cfg.bOpenGarageMusic = false;
            AudioListener.volume = 0;
        }

        // A running rotation stops here, whether music goes off or on; on starts it again below.
        StopCoroutine("PlayAudioClip");
        if(bTrue)
        {
            // The saved volume is reloaded when the two cached values differ or it has changed; with
            // oldVolumn starting at 0 and curVolumn at 0.8, the first enable always reads the config value.
            if (curVolumn != oldVolumn || curVolumn != GameMaster.Instance.gameServer.cfg.musicVolume)
            {
                oldVolumn = curVolumn;
                curVolumn = GameMaster.Instance.gameServer.cfg.musicVolume;
                source.volume = curVolumn;
            }

            // Starting the rotation is delayed one second, and the IsInvoking guard keeps repeated
            // enables from queueing a second chain.
            if(!IsInvoking("UseCoroutine"))
            {
                Invoke("UseCoroutine", 1);
            }
        }
        else
        {
            if(IsInvoking("UseCoroutine"))
            {
                CancelInvoke("UseCoroutine");
            }
        }
    }

    IEnumerator PlayAudioClip()
    {
        Debug.LogError(source.clip.name + "\t\t\tPlayAudioClip");
        // The index wraps with modulo, so the tracks repeat in order; an empty battleClip array
        // would make this throw.
        source.clip = battleClip[index % battleClip.Length];
        if (!source.isPlaying && source.enabled)
        {
            source.Play();
        }
        // Waits out the whole clip and then a fixed 5 second pause, so each battle track is
        // followed by silence before the next one starts.
        yield return new WaitForSeconds(source.clip.length);
        yield return new WaitForSeconds(5);
        index++;
        source.clip = battleClip[index % battleClip.Length];
        // Restarts itself by name rather than looping, so enablePlayMusic stops a running chain by
        // that name.
        StartCoroutine("PlayAudioClip");
    }

    void UseCoroutine()
    {
        StartCoroutine("PlayAudioClip");
    }

    #region 大厅背景音乐播放
    public void PlayHOF3Sound()
    {
        StopCoroutine("PlayAudioHOF3");
        StartCoroutine("PlayAudioHOF3");
    }

    public void StopHOFAudioSource()
    {
        StopCoroutine("PlayAudioHOF3");
        HOFAudio.Stop();
    }


    IEnumerator PlayAudioHOF3()
    {
        Debuger.LogError("PlayAudioHOF3\t\tBEGIN TIMER\t\t" + Time.time);
        PlayChineseSound.i.audio3.loop = false;
        // Polls once per frame until the voice clip ends; loop is cleared first so the clip can
        // finish at all.
        while (PlayChineseSound.i.audio3.isPlaying)
        {
            yield return 0;
        }
        Debuger.LogError("PlayAudioHOF3\t\tEND TIMER" + Time.time);
        if (!HOFAudio.isPlaying)
        {
            HOFAudio.Play();
        }
        yield return new WaitForSeconds(HOFAudio.clip.length);
        // After the lobby track, waits a further 60 seconds before handing over to the battle
        // rotation.
        yield return new WaitForSeconds(60);
        StartCoroutine("PlayAudioClip");
    }
    #endregion
}
