/*
 * Plays the assigned button sound clip whenever PlayButtonAudio is called.
 */
using UnityEngine;

public class AudioPlayer : MonoBehaviour
{
	public AudioSource buttonAudioSource;
	
	public void PlayButtonAudio()
	{
		buttonAudioSource.Play();
	}
}
