/*
 * A boot screen that loads the lobby scene in the background. It keeps the scene from activating
 * until duratiron seconds have passed and the config loader has stopped waiting for its response.
 * Until then the progress bar and percent label fill from elapsed time alone, so they reach 100 at
 * duratiron even if the config is still pending. Once activation is allowed, it counts the
 * EnterLobby ad rule and requests an interstitial.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Preloader : MonoBehaviour
{
    [SerializeField] ProgressBar progress;
    [SerializeField] Text text;
    [SerializeField] MathConfigLoader configLoader;
    float currentLoadTime = 0f;

    [SerializeField] float duratiron = 2f;

    void Start()
    {
        // Replaces any reference set in the inspector with the first MathConfigLoader found in the
        // loaded scenes.
        configLoader = FindObjectOfType<MathConfigLoader>();
        StartCoroutine(AsyncLoad(Globals.CurrentLobby));
    }

    IEnumerator AsyncLoad(Scenes scene)
    {
        AsyncOperation async = Application.LoadLevelAsync(scene.ToString());
        async.allowSceneActivation = false;

        while (currentLoadTime < duratiron || configLoader.isAwaitingForResponce)
        {
            currentLoadTime += Time.deltaTime;
            float part = Mathf.Clamp01(currentLoadTime / duratiron);
            int procent = (int)(part * 100f);
            progress.SetProcent(part);
            // Below 100 a space goes before the percent sign, and at 100 it does not. For example,
            // part 0.5 gives "50 %".
            text.text = "ЗАГРУЗКА " + procent + (procent >= 100 ? "%" : " %");
            yield return null;
        }

        async.allowSceneActivation = true;

        AppodealRuler.UpdateRuleCounter(AppodealRuler.Rule.EnterLobby);
        AdvertismentManager.PlayInterstitial(AdvertismentManager.Showpoint.EnterLobby);

        yield break;
    }
}
