/*
 * Tests AdController through both of its paths: the custom ad feed and the AdMob fallback. LoadAds
 * builds the ad scene with every root inactive, fills the controller's fields, applies a test's
 * own overrides and only then activates the roots. AwaitFeed then runs frames until the feed
 * request has been settled one way or the other. Feed answers a single request from a local
 * HttpListener on a free port and keeps its query string, while UnusedPortUrl points at a port
 * where nothing listens. The assertions read the custom ad objects, the AdMob views, the coin
 * text, the save file and debug.log.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using GoogleMobileAds.Api;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// IDisposable lets the listener that Feed starts be closed after each test, so the next test can
/// bind its own port.
/// </summary>
public class AdTests : Fresh, IDisposable
{
    readonly HttpListener _http = new HttpListener();
    /// <summary>
    /// The 32 characters give a 32-byte key, and the IV below also decodes to 32 bytes; the
    /// decryption in CustomFeedShowsItsKeywordAndOpensItsUrl needs both sizes for its 256-bit key
    /// and 256-bit Rijndael block.
    /// </summary>
    const string Key = "0123456789abcdef0123456789abcdef";
    static readonly string IvBase64 = Convert.ToBase64String(Encoding.ASCII.GetBytes("fedcba9876543210fedcba9876543210"));

    GameObject _banner;
    GameObject _interstitial;
    TextMeshProUGUI _coinText;
    string _query;

    /// <summary>
    /// The ad scene: GameController, SaveGameController, a coin view, a DebugFile, and the
    /// AdController with its custom banner and interstitial and a CanvasScaler child.
    /// </summary>
    AdController LoadAds(string feedUrl, Action<AdController> inspector = null)
    {
        // The order matters: roots[0] to roots[4] are used by index below, and roots[4] is the
        // AdController that the banner, the interstitial and the scaler hang under.
        var roots = new[] { new GameObject("GameController"), new GameObject("SaveGameController"),
            new GameObject("Coins"), new GameObject("DebugFile"), new GameObject("AdController") };
        // All roots stay inactive while components are added and fields are set, so their start-up
        // callbacks run only once everything, including a test's overrides, is in place.
        foreach (GameObject root in roots)
        {
            root.SetActive(false);
        }
        roots[0].AddComponent<GameController>();
        roots[1].AddComponent<SaveGameController>();
        // The coin view's text is kept so that RewardedVideoGivesTenSavedCoinsAndLoadsTheNext can
        // read the shown coin count.
        _coinText = roots[2].AddComponent<UIViewCoin>().GetComponent<TextMeshProUGUI>();
        roots[3].AddComponent<DebugFile>();
        var ads = roots[4].AddComponent<AdController>();
        _banner = CustomAd(roots[4], "Banner");
        _interstitial = CustomAd(roots[4], "Interstitial");
        // This child is where CustomBannerSitsAtTheAdPositionAndCanvasScalesByDpi finds the
        // CanvasScaler through GetComponentInChildren.
        var scaler = new GameObject("Ad Canvas");
        scaler.AddComponent<CanvasScaler>();
        scaler.transform.SetParent(roots[4].transform);
        Engine.SetField(ads, "_bannerAdvertismentGameObject", _banner);
        Engine.SetField(ads, "_interstitialAdvertismentGameObject", _interstitial);
        Engine.SetField(ads, "_androidTalrolioId", 7);
        Engine.SetField(ads, "_androidAdmobAppId", "android-app");
        Engine.SetField(ads, "_androidAdmobBannerId", "android-banner");
        Engine.SetField(ads, "_androidAdmobInterstitialId", "android-interstitial");
        Engine.SetField(ads, "_androidAdmobRewardBasedVideoId", "android-video");
        Engine.SetField(ads, "_adPosition", AdPosition.TopLeft);
        Engine.SetField(ads, "_aesKey", Key);
        Engine.SetField(ads, "_aesIvBase64", IvBase64);
        Engine.SetField(ads, "_feedBaseUrl", feedUrl);
        // Runs after the defaults above, so a test can overwrite any of them, for example blanking
        // an ID or switching an ad type on.
        inspector?.Invoke(ads);
        // Activation comes last; this is where the controller first sees its configured fields.
        foreach (GameObject root in roots)
        {
            root.SetActive(true);
        }
        FirstUseOfDebug();
        return ads;
    }

    /// <summary>
    /// Each custom ad gets a RectTransform, a Button that tests click directly, and a
    /// TextMeshProUGUI child that the keyword assertions read.
    /// </summary>
    static GameObject CustomAd(GameObject parent, string name)
    {
        var ad = new GameObject(name);
        ad.AddComponent<RectTransform>();
        ad.AddComponent<Button>();
        var text = new GameObject("Text");
        text.AddComponent<TextMeshProUGUI>();
        text.transform.SetParent(ad.transform);
        ad.transform.SetParent(parent.transform);
        return ad;
    }

    /// <summary>
    /// Runs frames until the feed request has come back.
    /// </summary>
    static void AwaitFeed(AdController ads)
    {
        // The 15-second cap stops a test from hanging when neither the custom ad nor the AdMob
        // banner ever appears.
        var until = DateTime.Now.AddSeconds(15);
        // Either sign ends the wait: a set custom-ad flag means the feed was used, and a banner
        // view means the controller fell back to AdMob.
        while (!Field<bool>(ads, "_customAdInitialized") && Field<BannerView>(ads, "_bannerView") == null &&
               DateTime.Now < until)
        {
            Thread.Sleep(10);
            Engine.RunFrame(Frame);
        }
    }

    string Feed(string answer)
    {
        // Binding port 0 lets the system pick a free port. Stopping the listener right away frees
        // that port for HttpListener, at the small risk that another process takes it in between.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        _http.Prefixes.Add("http://127.0.0.1:" + port + "/");
        _http.Start();
        // Only one context is accepted, so a second request from the controller would get no
        // answer.
        _http.BeginGetContext(result =>
        {
            HttpListenerContext context = _http.EndGetContext(result);
            // The query is stored so the test can decrypt its d parameter afterwards.
            _query = context.Request.Url.Query;
            byte[] body = Encoding.UTF8.GetBytes(answer);
            context.Response.ContentLength64 = body.Length;
            context.Response.KeepAlive = false;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }, null);
        // The URL ends in d=, which the decrypting test expects the controller to follow with its
        // encrypted data.
        return "http://127.0.0.1:" + port + "/?p=u&d=";
    }

    public void Dispose()
    {
        _http.Close();
    }

    /// <summary>
    /// The port is freed straight away and nothing listens on it, so the feed request fails, which
    /// leads to the AdMob fallback.
    /// </summary>
    static string UnusedPortUrl()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return "http://127.0.0.1:" + port + "/?p=u&d=";
    }

    string LogFile()
    {
        string path = Path.Combine(Application.persistentDataPath, "debug.log");
        return File.Exists(path) ? File.ReadAllText(path) : "";
    }

    [Fact]
    public void CustomFeedShowsItsKeywordAndOpensItsUrl()
    {
        // The product name is set with a capital letter; the decrypted data must hold it as germs,
        // in lower case.
        Application.productName = "Germs";
        AdController ads = LoadAds(Feed("{\"keyword\": \"Buy soap\", \"destUrl\": \"http://shop.example/soap\"}"),
            a => Engine.SetField(a, "_admobInterstitialAd", true));
        AwaitFeed(ads);

        Assert.Equal("Buy soap", _banner.GetComponentsInChildren<TextMeshProUGUI>(true)[0].text);
        Assert.Equal("Buy soap", _interstitial.GetComponentsInChildren<TextMeshProUGUI>(true)[0].text);
        Assert.False(_banner.activeSelf);
        ads.DisplayBanner();
        ads.DisplayInterstitial();
        Assert.True(_banner.activeSelf && _interstitial.activeSelf);
        // The click on the custom banner must open the feed's destUrl.
        _banner.GetComponent<Button>().OnPointerClick(new PointerEventData(null));
        Assert.Equal("http://shop.example/soap", Application.openedUrl);
        ads.HideBanner();
        ads.HideInterstitial();
        Assert.False(_banner.activeSelf || _interstitial.activeSelf);

        // Takes everything after d= and undoes the URL escaping to get back the Base64 ciphertext.
        string d = Uri.UnescapeDataString(_query.Substring(_query.IndexOf("d=") + 2));
        // A 256-bit block is Rijndael, not AES. Zero padding leaves trailing NUL bytes, which
        // TrimEnd strips before the split.
        var aes = new RijndaelManaged { KeySize = 256, BlockSize = 256, Mode = CipherMode.CBC, Padding = PaddingMode.Zeros };
        byte[] cipher = Convert.FromBase64String(d);
        byte[] plain = aes.CreateDecryptor(Encoding.UTF8.GetBytes(Key), Convert.FromBase64String(IvBase64))
            .TransformFinalBlock(cipher, 0, cipher.Length);
        string[] parts = Encoding.UTF8.GetString(plain).TrimEnd('\0').Split('|');
        // The plaintext is expected to be five fields joined by |: the talrolio ID 7, the
        // lower-cased product name, the IP address, the device model and the device ID.
        Assert.Equal(new[] { "7", "germs", Network.player.ipAddress, SystemInfo.deviceModel, SystemInfo.deviceUniqueIdentifier }, parts);
    }

    /// <summary>
    /// Null means nothing answers at all. The second case gives a feed answer without a keyword.
    /// Both must end with AdMob serving the ads.
    /// </summary>
    [Theory]
    [InlineData(null)]
    [InlineData("{\"destUrl\": \"http://shop.example/soap\"}")]
    public void WithoutAFeedAdMobServesBannerAndInterstitial(string answer)
    {
        AdController ads = LoadAds(answer == null ? UnusedPortUrl() : Feed(answer),
            a => Engine.SetField(a, "_admobInterstitialAd", true));
        AwaitFeed(ads);

        var banner = Field<BannerView>(ads, "_bannerView");
        var interstitial = Field<InterstitialAd>(ads, "_interstitialAd");
        Assert.True(banner.IsLoaded && interstitial.IsLoaded);
        Assert.False(banner.IsShown);
        ads.DisplayBanner();
        Assert.True(banner.IsShown);
        ads.DisplayInterstitial();
        Assert.Equal(1, interstitial.ShowCount);
        // Showing the interstitial must replace it with a new instance that is loaded again, ready
        // for the next show.
        Assert.NotSame(interstitial, Field<InterstitialAd>(ads, "_interstitialAd"));
        Assert.True(Field<InterstitialAd>(ads, "_interstitialAd").IsLoaded);
        // The custom banner object must stay hidden when AdMob serves the banner.
        Assert.False(_banner.activeSelf);
    }

    [Fact]
    public void RewardedVideoGivesTenSavedCoinsAndLoadsTheNext()
    {
        AdController ads = LoadAds(UnusedPortUrl(), a => Engine.SetField(a, "_admobRewardBasedVideoAd", true));
        AwaitFeed(ads);
        // The load count is taken after start-up, so the assertion below checks for exactly one
        // reload after the reward.
        int loads = RewardBasedVideoAd.Instance.LoadCount;

        ads.DisplayRewardBasedVideo();

        Assert.Equal("10", _coinText.text);
        string saved = File.ReadAllText(Path.Combine(Application.persistentDataPath, "savegame.json"));
        Assert.Equal(10, JsonUtility.FromJson<SaveGameData>(saved).Coin);
        Assert.Equal(loads + 1, RewardBasedVideoAd.Instance.LoadCount);
        Assert.True(RewardBasedVideoAd.Instance.IsLoaded);
    }

    [Fact]
    public void DisabledAdTypeLogsAnError()
    {
        AdController ads = LoadAds(UnusedPortUrl());
        AwaitFeed(ads);

        ads.DisplayInterstitial();
        ads.HideInterstitial();
        ads.DisplayRewardBasedVideo();

        // Both DisplayInterstitial and HideInterstitial must log the error, which gives two
        // matching lines.
        Assert.Equal(2, LogFile().Split('\n').Count(l => l.Contains("[LogError] Ad Error - Must enable admob interstitial ad.")));
        Assert.Contains("[LogError] Ad Error - Must enable admob reward based video ad.", LogFile());
        // With the interstitial ad type off, no InterstitialAd is ever created.
        Assert.Null(Field<InterstitialAd>(ads, "_interstitialAd"));
    }

    [Fact]
    public void PublishCheckNamesEachMissingIdWithItsOwnAdAndPlatform()
    {
        AdController ads = LoadAds(UnusedPortUrl(), a =>
        {
            Engine.SetField(a, "_admobInterstitialAd", true);
            Engine.SetField(a, "_admobRewardBasedVideoAd", true);
            Engine.SetField(a, "_androidAdmobRewardBasedVideoId", "");
        });
        AwaitFeed(ads);

        ads.CheckAdControllerBeforePublish();

        string log = LogFile();
        // Six errors are expected: the blanked android reward ID plus five iOS IDs, none of which
        // LoadAds sets.
        Assert.Equal(6, log.Split('\n').Count(l => l.StartsWith("[LogError] Build Error")));
        Assert.Contains("android admob reward based video ID.\n Admob reward based video ad will not work using android devices.", log);
        Assert.Contains("iOS talrolio ID.\n Custom ad solution will not work using iOS devices.", log);
        Assert.Contains("iOS admob app ID.\n Admob banner ad will not work using iOS devices.", log);
        Assert.Contains("iOS admob banner ID.\n Admob banner ad will not work using iOS devices.", log);
        Assert.Contains("iOS admob interstitial ID.\n Admob interstitial ad will not work using iOS devices.", log);
        Assert.Contains("iOS admob reward based video ID.\n Admob reward based video ad will not work using iOS devices.", log);
    }

    [Theory]
    [InlineData(AdPosition.TopLeft, 0, 1)]
    [InlineData(AdPosition.Bottom, 0.5f, 0)]
    [InlineData(AdPosition.Center, 0.5f, 0.5f)]
    public void CustomBannerSitsAtTheAdPositionAndCanvasScalesByDpi(AdPosition position, float x, float y)
    {
        // With the screen at 320 dpi, the test expects a scale factor of exactly 2.
        Screen.dpi = 320;
        AdController ads = LoadAds(UnusedPortUrl(), a => Engine.SetField(a, "_adPosition", position));

        var rect = _banner.GetComponent<RectTransform>();
        // Anchors and pivot all equal the position's corner: TopLeft gives (0, 1), Bottom gives
        // (0.5, 0), and Center gives (0.5, 0.5).
        Assert.Equal(new Vector2(x, y), rect.anchorMin);
        Assert.Equal(new Vector2(x, y), rect.anchorMax);
        Assert.Equal(new Vector2(x, y), rect.pivot);
        Assert.Equal(2, ads.GetComponentInChildren<CanvasScaler>().scaleFactor);
        // Waiting here lets the feed request finish before the test is torn down.
        AwaitFeed(ads);
    }
}
