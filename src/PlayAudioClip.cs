/*
 * Plays an assigned clip through an assigned audio source, either as the source's own clip or as a
 * one-shot, and stops that source when the action is stopped.
 */
using Assets.Scripts;
using UnityEngine;

public class PlayAudioClip : ActionBase
{

    public AudioClip AudioClip;
    public AudioSource AudioSource;
    public bool PlayAudioSource;

	protected override bool Execute()
	{
        if(PlayAudioSource)
        {
            // Assigning the clip replaces what the source held. The one-shot path leaves the
            // source's clip unchanged and lets sounds overlap.
            AudioSource.clip = AudioClip;
            AudioSource.Play();
        }
        else
        {
             AudioSource.PlayOneShot(AudioClip);
        }
        return true;
	}

	protected override bool Stop()
	{
        AudioSource.Stop();

        return true;
    }
}
