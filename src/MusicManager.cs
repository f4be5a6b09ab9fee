/*
 * Plays the highest-priority registered song, crossfading between two audio sources used in turn.
 * AddSong and RemoveSong edit the list and call Refresh, which picks a song and calls Play. Play
 * starts the Fade coroutine, and while fading is set Refresh returns at once. Fade calls Refresh
 * when it ends, so list changes made during a fade take effect afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
		public class Song
		{
			public AudioClip clip;
			public int priority;
			public float fadein = 10;
		}
		public class MusicManager : MonoBehaviour
		{

			public static MusicManager instance;
			public AudioSource lDeck;
			public AudioSource rDeck;
			bool deck;
			bool fading;
			Song playing;
			List<Song> songs = new List<Song>();


			void Awake()
			{
				if (instance == null)
				{
					instance = this;
				}
			}

			void Refresh()
			{
				if (fading)
				{
					return;
				} 
				Debug.Log("refreshing! playing = "+(playing==null?"null":playing.ToString()) );
				if (songs.Count==1 && playing==null)
				{
					Debug.Log("autoplay");
					Play(songs[0]);
					return;
				}
				var p = playing;
				// Only a strictly higher priority replaces the current pick, so ties keep the
				// playing song, or else the earliest song in the list.
				for (int i = 0; i < songs.Count; i++)
				{
					if (p == null || songs[i].priority > p.priority)
					{
						p = songs[i];
					}
				}

				if (p != playing)
				{
					Play(p);
				}
			}

			public void AddSong(Song song)
			{
				songs.Add(song);
				Refresh();
			}

			public void RemoveSong(Song song)
			{
				songs.Remove(song);
				if (playing==song)
				{
					playing = null;
					Debug.Log("setting playing to null");
				}
					Refresh();
			}

			public void Play(Song song)
			{
				fading = true;
				playing = song;
				// deck flips after each Play, so the fading-in source alternates between lDeck and
				// rDeck.
				AudioSource aIn = deck ? lDeck : rDeck;
				AudioSource aOut = deck ? rDeck : lDeck;
				aIn.clip = song.clip;
				aIn.Play();
				StartCoroutine(Fade(aIn, aOut, song.fadein));
				deck = !deck;
			}

			public IEnumerator Fade(AudioSource sourceIn, AudioSource sourceOut, float time)
			{
				float initIn = sourceIn.volume;
				float initOut = sourceOut.volume;

				float totalTime = 0;
				while (totalTime < time)
				{
					float t = totalTime / time;
					// The incoming volume rises linearly from its start value to 1 and the
					// outgoing one falls to 0; with initIn 0.2 at t 0.5 the volume is 0.1 + 0.5 =
					// 0.6.
					sourceIn.volume = initIn * (1 - t) + t;
					sourceOut.volume = initOut *(1- t);
					totalTime += Time.deltaTime;
					yield return null;
				}
				sourceIn.volume = 1;
				sourceOut.volume = 0;
				fading = false;
				Refresh();
			}
		}
