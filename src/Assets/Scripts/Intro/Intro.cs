/*
 * Prepares the VideoPlayer on the same object, plays the clip once preparation completes and loads
 * the next scene when playback reaches its end.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

[RequireComponent(typeof(VideoPlayer))]
public class Intro : MonoBehaviour
{
    [SerializeField] private string nextSceneName;
    [SerializeField] private int nextSceneIndex = -1;

    private VideoPlayer _videoPlayer;

    private void Awake()
    {
        _videoPlayer = GetComponent<VideoPlayer>();

        _videoPlayer.prepareCompleted += OnPrepareCompleted;
        _videoPlayer.loopPointReached += OnVideoFinished;

        _videoPlayer.Prepare();
    }

    private void OnPrepareCompleted(VideoPlayer vp)
    {
        vp.Play();
    }

    private void OnVideoFinished(VideoPlayer vp)
    {
        LoadNextScene();
    }

    private void LoadNextScene()
    {
        // The target scene is chosen by priority: a non-empty nextSceneName, else nextSceneIndex
        // if it is zero or more, else the build index after the active scene (active index 2 loads
        // 3).
        if (!string.IsNullOrEmpty(nextSceneName))
        {
            SceneManager.LoadScene(nextSceneName);
            return;
        }
        
        if (nextSceneIndex >= 0)
        {
            SceneManager.LoadScene(nextSceneIndex);
            return;
        }

        int current = SceneManager.GetActiveScene().buildIndex;
        SceneManager.LoadScene(current + 1);
    }

    private void OnDestroy()
    {
        // The handlers are detached so the player's events no longer call into this destroyed
        // component.
        if (_videoPlayer == null) 
            return;
        
        _videoPlayer.prepareCompleted -= OnPrepareCompleted;
        _videoPlayer.loopPointReached -= OnVideoFinished;
    }
}
