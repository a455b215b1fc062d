using UnityEngine;
using System.Collections;

/// <summary>
/// Waits 5 seconds before loading the main menu, then fills the bar.
/// </summary>
public class FakeLoading : MonoBehaviour
{
    private AsyncOperation async = null;

    public UISlider loadingBar;

    private uint toProgress = 0;
    private uint currProgress = 0;

    // Use this for initialization  
    void Start()
    {
        PerformManager.Init();
        toProgress = 0;
        currProgress = 0;
        loadingBar.value = 0;

        StartCoroutine(loadScene());
    }

    //异步读取场景。    
    IEnumerator loadScene()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(5f);
        
        async = Application.LoadLevelAsync("MainMenuScene");

        yield return async;
    }

    void Update()
    {
        if (async != null)
        {
            uint progress = (uint)(async.progress * 100);
            if (toProgress < progress)
                toProgress = progress;
            if (currProgress < toProgress)
                currProgress++;
            // Async loading stops at 0.9 until the scene activates, so 85 or more is treated as
            // done and the bar is filled.
            if (toProgress >= 85)
            {
                toProgress = 100;
                currProgress = toProgress;
            }
            loadingBar.value = currProgress / 100.0f;
        }
    }
    
}
