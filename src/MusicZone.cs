/*
 * Adds its song to MusicManager.instance when a collider tagged otherTag enters this trigger, and
 * removes the song when that collider exits.
 */
using UnityEngine;

public class MusicZone : MonoBehaviour
{

	public Song song;
	public string otherTag = "Player";

	void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag(otherTag))
		{
			MusicManager.instance.AddSong(song);
		}
	}
	void OnTriggerExit(Collider other)
	{
		if (other.CompareTag(otherTag))
		{
			MusicManager.instance.RemoveSong(song);
		}
	}
}
