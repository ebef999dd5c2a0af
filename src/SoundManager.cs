/*
 * Plays a clip once through the AudioSource on this same object.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
  public void PlayOneShot(AudioClip clip)
  {
    GetComponent<AudioSource>().PlayOneShot(clip);
  }
}
