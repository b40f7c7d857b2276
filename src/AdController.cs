using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using TMPro;
using GoogleMobileAds.Api;
using Sirenix.OdinInspector;
using Sirenix.Serialization;

[DisallowMultipleComponent]
public class AdController : MonoBehaviour
{
    public static AdController Instance;
    CanvasScaler _advertismentCanvasScaler;
    [SerializeField]
    GameObject _bannerAdvertismentGameObject;
    RectTransform _bannerAdvertismentRectTransform;
    TextMeshProUGUI _bannerAdvertismentText;
    Button _bannerAdvertismentButton;
    [SerializeField]
    GameObject _interstitialAdvertismentGameObject;
    TextMeshProUGUI _interstitialAdvertismentText;
    Button _interstitialAdvertismentButton;
    [SerializeField]
    AdPosition _adPosition;
    [SerializeField]
    [ReadOnly]
    bool _customAdInitialized = false;

    [TitleGroup("Talrolio Info")]
    [SerializeField]
    int _androidTalrolioId;
    [SerializeField]
    int _iOSTalrolioId;
    [TitleGroup("Admob Info")]
    [SerializeField]
    string _androidAdmobAppId;
    [SerializeField]
    string _iOSAdmobAppId;
    [ShowIf("_admobBannerAd", true)]
    [SerializeField]
    string _androidAdmobBannerId;
    [ShowIf("_admobBannerAd", true)]
    [SerializeField]
    string _iOSAdmobBannerId;

    readonly Vector2 _bannerAnchorPivotTop = new Vector2(0.5f, 1f);
    readonly Vector2 _bannerAnchorPivotTopLeft = new Vector2(0f, 1f);
    readonly Vector2 _bannerAnchorPivotTopRight = new Vector2(1f, 1f);
    readonly Vector2 _bannerAnchorPivotBottom = new Vector2(0.5f, 0f);
    readonly Vector2 _bannerAnchorPivotBottomLeft = new Vector2(0f, 0f);
    readonly Vector2 _bannerAnchorPivotBottomRight = new Vector2(1f, 0f);
    readonly Vector2 _bannerAnchorPivotCenter = new Vector2(0.5f, 0.5f);

    [SerializeField]
    string _aesKey = "YOUR_AES_KEY";
    [SerializeField]
    string _aesIvBase64 = "YOUR_AES_IV_BASE64";
    [SerializeField]
    string _feedBaseUrl = "https://ads.adfeed.example/?p=u&d=";

    AdText _adText;

    [TitleGroup("Admob Banner Info")]
    [SerializeField]
    bool _admobBannerAd = true;
    BannerView _bannerView;

    [TitleGroup("Admob Interstitial Info")]
    [SerializeField]
    bool _admobInterstitialAd = false;
    [ShowIf("_admobInterstitialAd", true)]
    [SerializeField]
    string _androidAdmobInterstitialId;
    [ShowIf("_admobInterstitialAd", true)]
    [SerializeField]
    string _iOSAdmobInterstitialId;
    InterstitialAd _interstitialAd;

    [TitleGroup("Admob Reward Based Video Info")]
    [SerializeField]
    bool _admobRewardBasedVideoAd = false;
    [ShowIf("_admobRewardBasedVideoAd", true)]
    [SerializeField]
    string _androidAdmobRewardBasedVideoId;
    [ShowIf("_admobRewardBasedVideoAd", true)]
    [SerializeField]
    string _iOSAdmobRewardBasedVideoId;
    RewardBasedVideoAd _rewardBasedVideoAd;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        if (!GameController.Instance.CheckInternetAvailability())
        {
            Debug.Log("No internet connection - Ads won't work!");
        }

        _bannerAdvertismentRectTransform = _bannerAdvertismentGameObject.GetComponentInChildren<RectTransform>();
        _bannerAdvertismentText = _bannerAdvertismentGameObject.GetComponentInChildren<TextMeshProUGUI>();
        _bannerAdvertismentButton = _bannerAdvertismentGameObject.GetComponentInChildren<Button>();
        _interstitialAdvertismentText = _interstitialAdvertismentGameObject.GetComponentInChildren<TextMeshProUGUI>();
        _interstitialAdvertismentButton = _interstitialAdvertismentGameObject.GetComponentInChildren<Button>();
        _bannerAdvertismentGameObject.SetActive(false);
        _interstitialAdvertismentGameObject.SetActive(false);

        string appId = "unexpected_platform";
#if UNITY_ANDROID
        {
            appId = _androidAdmobAppId;
        }
#elif UNITY_IOS
        {
            appId = _iOSAdmobAppId;
        }
#endif
        MobileAds.Initialize(appId);

        UpdateAdCanvasScalar();

        WWW www = new WWW(GetFeedUrl());
        StartCoroutine(RequestFeed(www));

#if UNITY_ANDROID
        {
            if (_admobRewardBasedVideoAd)
                RequestRewardBasedVideo();
        }
#elif UNITY_IOS
        {
            if (_admobRewardBasedVideoAd)
                RequestRewardBasedVideo();
        }
#endif

        SetCustomAdPosition();
    }

    public void DisplayBanner()
    {
        if (!_admobBannerAd)
        {
            Debug.LogError("Ad Error - Must enable admob banner ad.");
            return;
        }

        if (_customAdInitialized)
        {
            _bannerAdvertismentGameObject.SetActive(true);
        }
        else
        {
            if (_bannerView == null) return;
            _bannerView.Show();
        }
    }

    public void DisplayInterstitial()
    {
        if (!_admobInterstitialAd)
        {
            Debug.LogError("Ad Error - Must enable admob interstitial ad.");
            return;
        }

        if (_customAdInitialized)
        {
            _interstitialAdvertismentGameObject.SetActive(true);
        }
        else
        {
            if (_interstitialAd == null) return;
            _interstitialAd.Show();
        }
    }

    public void DisplayRewardBasedVideo()
    {
        if (!_admobRewardBasedVideoAd)
        {
            Debug.LogError("Ad Error - Must enable admob reward based video ad.");
            return;
        }

        if (_rewardBasedVideoAd == null) return;
        _rewardBasedVideoAd.Show();
    }

    public void HideBanner()
    {
        if (!_admobBannerAd)
        {
            Debug.LogError("Ad Error - Must enable admob banner ad.");
            return;
        }

        if (_customAdInitialized)
        {
            _bannerAdvertismentGameObject.SetActive(false);
        }
        else
        {
            if (_bannerView == null) return;
            _bannerView.Hide();
        }
    }

    public void HideInterstitial()
    {
        if (!_admobInterstitialAd)
        {
            Debug.LogError("Ad Error - Must enable admob interstitial ad.");
            return;
        }

        if (_customAdInitialized)
        {
            _interstitialAdvertismentGameObject.SetActive(false);
        }
    }

    string GetFeedUrl()
    {
        string queryString = WWW.EscapeURL(EncryptAes(GetQueryStringParameter()));

        return _feedBaseUrl + queryString;
    }

    string GetQueryStringParameter()
    {
#if UNITY_ANDROID
        int platform = _androidTalrolioId;
#elif UNITY_IOS
        int platform = _iOSTalrolioId;
#else
        int platform = 0;
#endif

        return platform + "|" + Application.productName.ToLower() + "|" +
               Network.player.ipAddress + "|" + SystemInfo.deviceModel + "|" +
               SystemInfo.deviceUniqueIdentifier;
    }

    string EncryptAes(string queryString)
    {
        byte[] toEncryptedArray = Encoding.UTF8.GetBytes(queryString);
        byte[] keyArray = Encoding.UTF8.GetBytes(_aesKey);
        var rDel = new RijndaelManaged
        {
            KeySize = 256,
            BlockSize = 256,
            Mode = CipherMode.CBC,
            Padding = PaddingMode.Zeros
        };

        var cTransform = rDel.CreateEncryptor(keyArray, Convert.FromBase64String(_aesIvBase64));
        using (MemoryStream ms = new MemoryStream())
        using (CryptoStream cs = new CryptoStream(ms, cTransform, CryptoStreamMode.Write))
        {
            cs.Write(toEncryptedArray, 0, toEncryptedArray.Length);
            cs.FlushFinalBlock();
            cs.Close();
            ms.Close();

            return Convert.ToBase64String(ms.ToArray());
        }
    }

    void RequestBanner()
    {
        string unitId = "unused";
#if UNITY_ANDROID
        {
            unitId = _androidAdmobBannerId;
        }
#elif UNITY_IOS
        {
            unitId = _iOSAdmobBannerId;
        }
#endif

        _bannerView = new BannerView(unitId, AdSize.Banner, _adPosition);
        AdRequest request = new AdRequest.Builder().Build();
        _bannerView.LoadAd(request);
    }

    void RequestInterstitial()
    {
        string unitId = "unused";
#if UNITY_ANDROID
        {
            unitId = _androidAdmobInterstitialId;
        }
#elif UNITY_IOS
        {
            unitId = _iOSAdmobInterstitialId;
        }
#endif

        _interstitialAd = new InterstitialAd(unitId);
        _interstitialAd.OnAdClosed += HandleInterstitialClosed;
        AdRequest request = new AdRequest.Builder().Build();
        _interstitialAd.LoadAd(request);
    }

    void HandleInterstitialClosed(object sender, EventArgs args)
    {
        _interstitialAd.Destroy();
        RequestInterstitial();
    }

    void RequestRewardBasedVideo()
    {
        string adUnitId = "unused";
#if UNITY_ANDROID
        {
            adUnitId = _androidAdmobRewardBasedVideoId;
        }
#elif UNITY_IOS
        {
            adUnitId = _iOSAdmobRewardBasedVideoId;
        }
#endif

        if (_rewardBasedVideoAd == null)
        {
            _rewardBasedVideoAd = RewardBasedVideoAd.Instance;
            _rewardBasedVideoAd.OnAdRewarded += HandleRewardBasedVideoRewarded;
            _rewardBasedVideoAd.OnAdClosed += HandleRewardBasedVideoClosed;
        }

        AdRequest request = new AdRequest.Builder().Build();
        _rewardBasedVideoAd.LoadAd(request, adUnitId);
    }

    void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        RequestRewardBasedVideo();
    }

    void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        SaveGameController.Instance.SaveGameData.Coin += 10;
        UIViewCoin uiViewCoin = FindObjectOfType<UIViewCoin>();
        uiViewCoin.UpdateCoinText();
        SaveGameController.Instance.SaveGame();
    }

    void SetCustomAdPosition()
    {
        Vector2 pivot;

        if (_adPosition == AdPosition.Top)
        {
            pivot = _bannerAnchorPivotTop;
        }
        else if (_adPosition == AdPosition.TopLeft)
        {
            pivot = _bannerAnchorPivotTopLeft;
        }
        else if (_adPosition == AdPosition.TopRight)
        {
            pivot = _bannerAnchorPivotTopRight;
        }
        else if (_adPosition == AdPosition.Bottom)
        {
            pivot = _bannerAnchorPivotBottom;
        }
        else if (_adPosition == AdPosition.BottomLeft)
        {
            pivot = _bannerAnchorPivotBottomLeft;
        }
        else if (_adPosition == AdPosition.BottomRight)
        {
            pivot = _bannerAnchorPivotBottomRight;
        }
        else
        {
            pivot = _bannerAnchorPivotCenter;
        }

        _bannerAdvertismentRectTransform.anchorMin = pivot;
        _bannerAdvertismentRectTransform.anchorMax = pivot;
        _bannerAdvertismentRectTransform.pivot = pivot;
    }

    public void UpdateAdCanvasScalar()
    {
        _advertismentCanvasScaler = GetComponentInChildren<CanvasScaler>();

        _advertismentCanvasScaler.scaleFactor = Screen.dpi / 160;
    }

    public void CheckAdControllerBeforePublish()
    {
        if (_androidTalrolioId <= 0)
        {
            Debug.LogError("Build Error - Must set android talrolio ID." +
                           "\n Custom ad solution will not work using android devices.");
        }

        if (_iOSTalrolioId <= 0)
        {
            Debug.LogError("Build Error - Must set iOS talrolio ID." +
                           "\n Custom ad solution will not work using iOS devices.");
        }

        if (_admobBannerAd || _admobInterstitialAd)
        {
            if (_androidAdmobAppId == string.Empty)
            {
                Debug.LogError("Build Error - Must set android admob app ID." +
                               "\n Admob banner ad will not work using android devices.");
            }

            if (_iOSAdmobAppId == string.Empty)
            {
                Debug.LogError("Build Error - Must set iOS admob app ID." +
                               "\n Admob banner ad will not work using iOS devices.");
            }
        }
        else
        {
            Debug.LogError("Build Error - Must set admob banner or interstitial ad in game." +
                           "\n Not having a revenue stream is not acceptable.");
        }

        if (_admobBannerAd)
        {
            if (_androidAdmobBannerId == string.Empty)
            {
                Debug.LogError("Build Error - Must set android admob banner ID." +
                        "\n Admob banner ad will not work using android devices.");
            }

            if (_iOSAdmobBannerId == string.Empty)
            {
                Debug.LogError("Build Error - Must set iOS admob banner ID." +
                               "\n Admob banner ad will not work using iOS devices.");
            }
        }

        if (_admobInterstitialAd)
        {
            if (_androidAdmobInterstitialId == string.Empty)
            {
                Debug.LogError("Build Error - Must set android admob interstitial ID." +
                               "\n Admob interstitial ad will not work using android devices.");
            }

            if (_iOSAdmobInterstitialId == string.Empty)
            {
                Debug.LogError("Build Error - Must set iOS admob interstitial ID." +
                               "\n Admob interstitial ad will not work using iOS devices.");
            }
        }

        if (_admobRewardBasedVideoAd)
        {
            if (_androidAdmobRewardBasedVideoId == string.Empty)
            {
                Debug.LogError("Build Error - Must set android admob reward based video ID." +
                               "\n Admob reward based video ad will not work using android devices.");
            }

            if (_iOSAdmobRewardBasedVideoId == string.Empty)
            {
                Debug.LogError("Build Error - Must set iOS admob reward based video ID." +
                               "\n Admob reward based video ad will not work using iOS devices.");
            }
        }
    }

    void LinkAdvertisment(string destUrl)
    {
        Application.OpenURL(destUrl);
    }

    IEnumerator RequestFeed(WWW www)
    {
        yield return www;

        if (www.error == null)
        {
            _adText = JsonUtility.FromJson<AdText>(www.text);

            if (_adText.keyword != null && _adText.destUrl != null)
            {
                _customAdInitialized = true;

                _bannerAdvertismentText.text = _adText.keyword;
                _interstitialAdvertismentText.text = _adText.keyword;

                _bannerAdvertismentButton.onClick.AddListener(() =>
                {
                    LinkAdvertisment(_adText.destUrl);
                });

                _interstitialAdvertismentButton.onClick.AddListener(() =>
                {
                    LinkAdvertisment(_adText.destUrl);
                });
            }
            else
            {
                if (_admobBannerAd)
                    RequestBanner();
                if (_admobInterstitialAd)
                    RequestInterstitial();
            }
        }
        else
        {
            if (_admobBannerAd)
                RequestBanner();
            if (_admobInterstitialAd)
                RequestInterstitial();
        }

        www.Dispose();

        if (_admobBannerAd)
            HideBanner();
        if (_admobInterstitialAd)
            HideInterstitial();
    }
}
