/*
 * A loading overlay kept across scene loads. It places a per-game intro or outro loader prefab
 * under _loaderContainer. An intro loader starts the async scene load and stays up until two flags
 * are both true: MATH_LOGIC_COMPUTE_COMPLETE has arrived, and the loader's AnimatorEvent callback
 * has fired. Each handler calls CheckIntroComplete, so the two can come in either order. An outro
 * loader instead removes itself on a timer. RemoveLoader tears down every loader, hides the
 * banner, clears both flags and deactivates the overlay.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class LoaderView : MonoBehaviour
{
    [System.Serializable]
    public class LoaderPrefabBundle
    {
        public Scenes gameType;
        public GameObject inPrefab;
        public GameObject outPrefab;

    }

    public enum LoaderType
    {
        None,
        Intro,
        Outro
    }


    [SerializeField] RectTransform _loaderContainer;

    [SerializeField] List<LoaderPrefabBundle> prefabBundles;

    /// <summary>
    /// Set in Awake. The object deactivates itself right after that, so other code reaches it only
    /// through this reference.
    /// </summary>
    public static LoaderView I;

    private UTimer _removeTimer;

    private bool _mathCalcComplete;
    private bool _loaderAnimComplete;

    [SerializeField] float outDuratiron = 2;

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        I = this;
        gameObject.SetActive(false);
        GameEvents.addListener(GameEvents.MATH_LOGIC_COMPUTE_COMPLETE, MathCalcComplete);
    }

    private void OnDestroy()
    {
        GameEvents.removeListener(GameEvents.MATH_LOGIC_COMPUTE_COMPLETE, MathCalcComplete);
    }

    void MathCalcComplete(object data)
    {
        _mathCalcComplete = true;
        CheckIntroComplete();
        Debug.Log("LoaderView:: MathCalcComplete:");
    }

    void CheckIntroComplete()
    {
        if (!_mathCalcComplete || !_loaderAnimComplete) return;
        RemoveLoader();
    }

    public void ShowIntroLoader(Scenes gameType)
    {
        // Cancels any pending outro removal, so it cannot tear down the intro loader about to be
        // shown.
        UTimer.RemoveTimer(_removeTimer);
        // A compute finished before this launch (or with no loader shown) must not close this one.
        _mathCalcComplete = false;
        _loaderAnimComplete = false;
        AdvertismentManager.ShowBanner(AdvertismentManager.Showpoint.LoaderIntroBanner);
        gameObject.SetActive(true);
        GameObject loader = InstatiateLoader(gameType, LoaderType.Intro);
        if(loader!=null)
        {
            // The intro prefab is expected to carry an AnimatorEvent component. Its callback sets
            // the second flag needed for removal.
            loader.GetComponent<AnimatorEvent>().callback += OnLoaderAnimationComplete;
        }
        StartCoroutine(AsyncLoad(gameType));
    }

    GameObject InstatiateLoader(Scenes gameType, LoaderType loaderType)
    {
        GameObject instance = null;
        if (loaderType == LoaderType.None) return instance;
        // Takes the first bundle whose gameType matches. Any later bundle with the same game is
        // ignored.
        LoaderPrefabBundle targetBundle = prefabBundles.FirstOrDefault(bundle => bundle.gameType == gameType);
        if (targetBundle != null)
        {
            GameObject prefab = loaderType == LoaderType.Intro ? targetBundle.inPrefab : targetBundle.outPrefab;
            if (prefab != null)
            {
                instance = Instantiate(prefab);
                // worldPositionStays is false, so the prefab keeps its own local layout inside the
                // container.
                instance.GetComponent<RectTransform>().SetParent(_loaderContainer, false);
            }
            else
                Debug.LogError("LoaderView::InstatiateLoader: There is no prefab in prefab bundle: " + gameType.ToString() + ". Loader type: "+loaderType);
        }
        else
        {
            Debug.LogError("LoaderView::InstatiateLoader: No such prefab bundle: " + gameType.ToString());
        }
        // Returns null for LoaderType.None and for a missing bundle or prefab. The last two also
        // log an error.
        return instance;
    }

    void OnLoaderAnimationComplete()
    {
        Debug.Log("LoaderView:: OnLoaderAnimationComplete:");
        _loaderAnimComplete = true;

        // Gyroscope tutorial
        var gyro = Input.isGyroAvailable;
        // The shake tutorial opens only on devices with a gyroscope, and only when
        // StorageManager.CheckFirstGameIntro returns true.
        if (gyro && StorageManager.CheckFirstGameIntro())
        {
            GameCore.Instance.windowControlManager.GetControl(Windows.TutorialSlotShake).Show();
        }
        CheckIntroComplete();
    }

    public void ShowOutroLoader(Scenes gameType)
    {
        AdvertismentManager.ShowBanner(AdvertismentManager.Showpoint.LoaderOutroBanner);
        gameObject.SetActive(true);
        GameObject loader = InstatiateLoader(gameType, LoaderType.Outro);
        // Replaces any earlier timer, so only the latest outro's removal fires, outDuratiron
        // seconds from now.
        UTimer.RemoveTimer(_removeTimer);
        _removeTimer = UTimer.SetTimeout(RemoveLoader, outDuratiron);
    }

    public void ShowOutroLoader(string sceneName)
    {
        // Enum.Parse throws if sceneName is not exactly the name of a Scenes member, since the
        // match is case-sensitive.
        Scenes scene = (Scenes)System.Enum.Parse(typeof(Scenes), sceneName);
        ShowOutroLoader(scene);
    }

    void RemoveLoader()
    {
        AdvertismentManager.HideBanner();
        // Enumerating a Transform yields its direct children. Destroy takes effect at the end of
        // the frame, so the loop walks the full list.
        foreach (RectTransform loader in _loaderContainer)
            Destroy(loader.gameObject);
        _mathCalcComplete = false;
        _loaderAnimComplete = false;
        gameObject.SetActive(false);
    }

    IEnumerator AsyncLoad(Scenes scenes)
    {
        // The scene is loaded by its enum name. This overlay survives the switch through
        // DontDestroyOnLoad and keeps covering the screen until RemoveLoader runs.
        AsyncOperation async = SceneManager.LoadSceneAsync(scenes.ToString());
        yield return null;
        async.allowSceneActivation = true;
    }
}
