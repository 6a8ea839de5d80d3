using System.Collections;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

/// <summary>
/// Global audio manager handling SFX playback and soundtrack, backed by an AudioSource pool.
/// </summary>
public class AudioManager : SerializedMonoBehaviour
{
    private static AudioManager _instance;

    [Header("Audio Setup")]
    [Tooltip("List all of your SFX types and their associated AudioClips here.")]
    [OdinSerialize] private Dictionary<SFXType, AudioClip> _sfxDictionary;
    [SerializeField] private AudioSource soundtrackAudioSrc;

    /// <summary>
    /// Gets the singleton instance of the AudioManager.
    /// </summary>
    public static AudioManager Instance => _instance;
    private void Awake()
    {
        // Last Awake wins: a second AudioManager replaces the instance without any check.
        _instance = this;
        // The pool is built here, so PlaySFX and PlayClip calls before this Awake runs would find
        // it null.
        _audioSourcePool = new Queue<AudioSource>(initialPoolSize);
        for (int i = 0; i < initialPoolSize; i++)
        {
            CreateAndEnqueueNewAudioSource();
        }
    }

    [Header("Pool Setup")]
    [Tooltip("Initial size of the AudioSource pool.")]
    [SerializeField] private int initialPoolSize = 10;

    private Queue<AudioSource> _audioSourcePool;

    /// <summary>
    /// Plays a sound effect at the specified world position.
    /// </summary>
    /// <param name="type">The sound effect type to play.</param>
    /// <param name="position">World position to play the sound from.</param>
    /// <param name="autoRelease">If true, will return the source to the pool when finished.</param>
    /// <returns>AudioSource instance if clip found; otherwise null.</returns>
    public AudioSource PlaySFX(SFXType type, Vector3 position, bool autoRelease = true)
    {
        // Keys missing from the inspector dictionary only log a warning; callers must handle the
        // null return.
        if (!_sfxDictionary.TryGetValue(type, out AudioClip clip))
        {
            Debug.LogWarning($"No AudioClip found for SFXType {type}!");
            return null;
        }

        return PlayClip(clip, position, autoRelease);
    }

    public AudioSource PlaySFX2D(SFXType type, bool autoRelease = true)
    {
        if (!_sfxDictionary.TryGetValue(type, out AudioClip clip))
        {
            Debug.LogWarning($"No AudioClip found for SFXType {type}!");
            return null;
        }

        return PlayClip2D(clip, autoRelease);
    }

    /// <summary>
    /// Plays any AudioClip at the specified 3D position.
    /// </summary>
    /// <param name="clip">AudioClip to play.</param>
    /// <param name="position">World position of the sound.</param>
    /// <param name="autoRelease">If true, automatically releases the AudioSource back to the pool after playback completes.</param>
    /// <returns>The AudioSource used.</returns>
    public AudioSource PlayClip(AudioClip clip, Vector3 position, bool autoRelease = true)
    {
        // Pooled sources keep the volume and pitch of earlier use; only position, blend and clip
        // are set here.
        var src = GetAudioSourceFromPool();
        src.transform.position = position;
        src.spatialBlend = 1; //3D sound
        src.clip = clip;
        src.Play();

        // With autoRelease false, the caller owns the source and must never let it go back to the
        // pool itself, since ReleaseAudioSource is private.
        if (autoRelease)
        {
            StartCoroutine(ReleaseWhenDone(src));
        }

        return src;
    }

    /// <summary>
    /// Plays any AudioClip at local 2D position.
    /// </summary>
    /// <param name="clip">AudioClip to play.</param>
    /// <param name="autoRelease">If true, automatically releases the AudioSource back to the pool after playback completes.</param>
    /// <returns>The AudioSource used.</returns>
    public AudioSource PlayClip2D(AudioClip clip, bool autoRelease = true)
    {
        var src = GetAudioSourceFromPool();
        src.transform.localPosition = Vector3.zero;
        src.spatialBlend = 0; //2D sound
        src.clip = clip;
        src.Play();

        if (autoRelease)
        {
            StartCoroutine(ReleaseWhenDone(src));
        }

        return src;
    }

    private void CreateAndEnqueueNewAudioSource()
    {
        // Parenting to the manager keeps pooled sources alive and grouped under it across their
        // reuse.
        GameObject go = new GameObject("PooledAudioSource")
        {
            transform = { parent = transform }
        };
        var audioSource = go.AddComponent<AudioSource>();
        audioSource.playOnAwake = false;
        audioSource.loop = false;
        // Inactive until dequeued, so an idle pooled source can never play.
        go.SetActive(false);
        _audioSourcePool.Enqueue(audioSource);
    }

    /// <summary>
    /// Retrieves an inactive AudioSource from the pool, otherwise creates a new AudioSource.
    /// </summary>
    private AudioSource GetAudioSourceFromPool()
    {
        // An empty pool grows by one rather than failing, so the pool size never shrinks and can
        // exceed initialPoolSize.
        if (_audioSourcePool.Count == 0)
        {
            CreateAndEnqueueNewAudioSource();
        }

        var source = _audioSourcePool.Dequeue();
        source.gameObject.SetActive(true);
        return source;
    }

    /// <summary>
    /// Returns an AudioSource back to the pool for reuse.
    /// </summary>
    /// <param name="source">The AudioSource to release.</param>
    private void ReleaseAudioSource(AudioSource source)
    {
        source.Stop();
        source.clip = null;
        source.gameObject.SetActive(false);
        _audioSourcePool.Enqueue(source);
    }

    /// <summary>
    /// Coroutine that waits until the source finishes playing, then releases it.
    /// </summary>
    /// <param name="source">The AudioSource to monitor.</param>
    private IEnumerator ReleaseWhenDone(AudioSource source)
    {
        // A source paused or stopped early also counts as done, and is released at once.
        yield return new WaitUntil(() => !source.isPlaying);

        ReleaseAudioSource(source);
    }

    public void PlaySoundtrack()
    {
        soundtrackAudioSrc.Play();
    }

}
