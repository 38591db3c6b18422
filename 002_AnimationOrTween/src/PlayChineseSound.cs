/*
 * Plays indexed battle clips on a fixed set of audio sources and keeps itself 2 units above the
 * main player. Awake stores the instance in the static i for other code. Update waits for the
 * GameMaster object and then the main player, one lookup per frame, before it starts following.
 */
using UnityEngine;

public class PlayChineseSound : MonoBehaviour {

	public AudioClip[]	soundClip;
	public AudioClip[]	soundClip2;
	public AudioSource	audio1;
	public AudioSource	audio2;
	public AudioSource	audio3;
	public AudioSource	audio4;
	public AudioSource	audio5;
	public AudioSource	audio6;
	public AudioSource	audio7;

	private		Transform	mainPlayer;
	private		GameObject	gameMaster;

	public		static	PlayChineseSound	i;

	private		int		curIndex;

	public		int		INDEX	{ get { return curIndex; }}
	void Awake()
	{
		// If more than one instance exists, the last one to wake is stored.
		i= this;
	}
	public void	enablePlaySound(bool bTrue)
	{
		audio1.enabled = bTrue;
		audio2.enabled = bTrue;
		audio3.enabled = bTrue;
		audio4.enabled = bTrue;
		audio5.enabled = bTrue;
		audio6.enabled = bTrue;
	}
	void Update () {
		if (!gameMaster)
		{
			gameMaster = GameObject.Find("GameMaster");
			return;
		}
		if(!mainPlayer)
		{
			if(gameMaster && GameMaster.Instance.getMainPlayer())
			{
				mainPlayer	= GameMaster.Instance.getMainPlayer();
			}
			return;
		}
		transform.position = mainPlayer.position + Vector3.up*2;
	}

	public void StopAllAudioSource()
	{
		audio1.Stop();
		audio2.Stop();
		audio3.Stop();
		audio4.Stop();
		audio5.Stop();
		audio6.Stop();
		
	}
	
	public void PlayBattleSound(int index)
	{
		curIndex = index;
		
		// Indices 0 and 1 restart audio1, and 7 restarts audio2. Index 8 sets audio3 to loop, and
		// 9 to 11 use audio4 to audio6; these call Play only when the source is idle. Other
		// indices only record curIndex.
		switch (index) {
		case 0:
			
			audio1.clip= soundClip[index];
			audio1.Play();
			break;
		case 1:
			
			audio1.clip= soundClip[index];
			audio1.Play();
			break;
			
		case 7:
			audio2.clip= soundClip[index];
			audio2.Play();
			break;
		case 8:
			audio3.loop = true;
			audio3.clip= soundClip[index];
			if(!audio3.isPlaying)
			{
				audio3.Play();
			}
			break;
		case 9:
			audio4.clip= soundClip[index];

			if(!audio4.isPlaying)
			{
				audio4.Play();
			}
			break;
		case 10:
			audio5.clip= soundClip[index];
			if(!audio5.isPlaying)
			{
				audio5.Play();
			}
			
			break;
		case 11:
			
			audio6.clip= soundClip[index];
			if(!audio6.isPlaying)
			{
				audio6.Play();
			}
			
			break;
		default:
			break;
		}
		// Update moves the object back above the main player on the next frame once the player is
		// known.
		transform.position = Camera.main.transform.position;

	}

	public	void StopSound1(int index)
	{
		// Stops the looping source only when it holds the given index's clip.
		if(audio3.clip == soundClip[index]&&audio3.isPlaying)
		{
			audio3.Stop();
		}

	}

	public void PlayBattleSound2(int index)
	{

		// Cases 0 to 2, 4 and 5 restart audio6 with a clip from soundClip2, sharing the source
		// with index 11 above. Cases 3 and 6 and all other values do nothing.
		switch (index) {
		case 0:
			
			audio6.clip= soundClip2[index];
			audio6.Play();
			break;
		case 1:
			
			audio6.clip= soundClip2[index];
			audio6.Play();
			break;
		case 2:
			audio6.clip= soundClip2[index];
			audio6.Play();
			break;
		case 3:
			
			break;
		case 4:
			
			audio6.clip= soundClip2[index];
			audio6.Play();
			break;
		case 5:
			
			audio6.clip= soundClip2[index];
			audio6.Play();
			break;
		case 6:
			
			break;
		default:
			break;
		}
		
	}
}
