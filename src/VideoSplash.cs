/*
 * Plays a full-screen splash video when the component starts, at most once per app run, because a
 * static flag blocks replays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


public class VideoSplash : MonoBehaviour
{

    public string[] splashVideos;
    /// <summary>
    /// Static, so it stays true across scene reloads and other instances.
    /// </summary>
    public static bool hasPlayed=false;
    void Start()
    {
        if (!hasPlayed)
        {
            StartCoroutine(PlayVideo());
            hasPlayed = true;
        }
        
    }
    void play()
    {
        Handheld.PlayFullScreenMovie(splashVideos[1] + ".mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);

    }
    IEnumerator PlayVideo()
    {
        
        // Appends ".mp4" to the first entry, so splashVideos needs at least one element.
        Handheld.PlayFullScreenMovie(splashVideos[0] + ".mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);

        yield return new WaitForEndOfFrame();
    }


}
