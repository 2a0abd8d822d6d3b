/*
 * Plays background, button and game sounds through three child AudioSources found by name in
 * Awake, choosing clips by index from sounds. A game sound pauses the background track; when asked
 * to return, a coroutine polls every frame until the game source stops and then unpauses the
 * background. ChangeIsSoundOff flips all three volumes between zero and their set levels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioCtrl : MonoBehaviour {
	public static AudioCtrl _instance;
	public AudioSource audio_1, audio_2,audio_3;
	public AudioClip[] sounds;
	public bool isSoundOff = true;
	private void Awake()
	{
		_instance = this;		
		audio_1=transform.Find("BGAudio").GetComponent<AudioSource>();
		audio_2=transform.Find("ClickAudio").GetComponent<AudioSource>();
		audio_3=transform.Find("GameAudio").GetComponent<AudioSource>();
	}

	public void ChangeIsSoundOff()
	{
		if(isSoundOff)
		{
			isSoundOff=false;
			audio_1.volume=0;
			audio_2.volume=0;
            audio_3.volume = 0;
        }
		else
		{
			isSoundOff=true;
			audio_1.volume=0.7f;
			audio_2.volume=1f;
            audio_3.volume = 1f;
        }
	}
	public void PlaySound()
    {
        audio_1.clip = sounds[0];
        audio_1.Play();
        audio_1.loop = true;
    }

    private void PlayAudio_3(int sound, bool isloop)
    {
        audio_3.clip = sounds[sound];
        audio_3.Play();
        audio_3.loop = isloop;
    }

    /// <summary>
    /// StopAllCoroutines first ends any earlier resume poll, so only the latest game sound decides
    /// when the background comes back; with Isreturn false the background stays paused.
    /// </summary>
    public void PlaySound(int sound, bool Isreturn=false)
    {
        StopAllCoroutines();
        audio_1.Pause();
        PlayAudio_3(sound,false);
        if(!Isreturn)return;
        StartCoroutine("ChangeAudio");
    }

    IEnumerator ChangeAudio()
    {
        while (true)
        {
            if (!audio_3.isPlaying)
            {
                audio_1.UnPause();
                break;
            }
            yield return null;
        }
    }

    public void PlayBtnSound(int sound)
    {
        audio_2.clip = sounds[sound];
        audio_2.Play();
        audio_2.loop = false;
    }
}
