/*
 * Audio playback contract: play, delayed play, one-shot, fades, stop, status query.
 */
using UnityEngine;

internal interface IPlayableAudio
{
	void Play();
	void Play(float delay);
	void PlayOneShot(float volume, float pitch);
	void FadeIn(float delay, float time);
	void FadeOut(float time);
	void Stop();

	bool IsPlaying();
}
