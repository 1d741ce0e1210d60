using UnityEngine;

/// <summary>
/// Singleton component attached to object which is able to create an audio source gameobject
/// </summary>
public class AudioSourceCreator : MonoBehaviour
{   
    private static AudioSourceCreator Instance = null;
    /// <summary>
    /// Creates new game object with attached AudioSource component
    /// </summary>
    /// <param name="clip">Audio Clip to attach</param>
    /// <param name="loop">Indicates whether to loop the sound</param>
    /// <param name="playImmediately">If true - plays on creation</param>
    /// <param name="transf">Transform to use as a parent</param>
    /// <param name="position">Position relative to parent</param>
    /// <returns>Returns new AudioSource</returns>
   public static AudioSource CreateAudioSource(
        AudioClip clip,
        bool loop,
        bool playImmediately,
        Transform transf,
        Vector3 position)
   {
       GameObject GO = new GameObject("audio");
       GO.transform.parent = transf;
       GO.transform.localPosition = position;
       GO.transform.localRotation = Quaternion.identity;
       GO.AddComponent(typeof(AudioSource));
       GO.audio.clip = clip;
       GO.audio.playOnAwake = false;

       if (loop)
       {
           GO.audio.volume = 0.0f;
           GO.audio.loop = true;
       }
       else
       {
           GO.audio.loop = false;
       }

       if (playImmediately)
       {
           GO.audio.Play();
       }
       return GO.audio;
   }

   /// <summary>
   /// Each new instance replaces the static Instance, so the last one created wins.
   /// </summary>
   public AudioSourceCreator()
   {
       Instance = this;
   }
}
