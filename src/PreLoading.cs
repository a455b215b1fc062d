/*
 * Frees unused assets and collects garbage, then asynchronously loads the scene named in
 * SceneManager.CurrSceneName and mirrors the load progress on a slider each frame.
 */
using UnityEngine;
using System.Collections;

public class PreLoading : MonoBehaviour {
    private AsyncOperation async = null;

    public UISlider loadingBar;

    private uint toProgress = 0;
    private uint currProgress = 0;

    // Use this for initialization  
    void Start()
    {
        toProgress = 0;
        currProgress = 0;
        loadingBar.value = 0;

        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        StartCoroutine(loadScene());
    }

    //异步读取场景。    
    IEnumerator loadScene()
    {
        yield return new WaitForEndOfFrame();
        
        // ChangeScene stores the target name before it loads the loading scene, so this loads the
        // scene that was actually requested.
        async = Application.LoadLevelAsync(SceneManager.CurrSceneName);
        yield return async;
    }

    void Update()
    {
        if (async != null)
        {
            toProgress = (uint)(async.progress * 100);
            if (currProgress < toProgress)
                currProgress++;
            if (toProgress >= 85)
            {
                toProgress = 100;
            }
            // Example: a progress of 0.45 gives toProgress 45 and a bar value of 0.5.
            loadingBar.value = toProgress / 90.0f;
        }
    }
}
