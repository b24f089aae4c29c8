/*
 * Connects the game to the Android host activity. A persistent singleton fetches the Unity player
 * activity in release builds, and each static wrapper forwards a call such as billing, ads,
 * toasts, notifications or analytics to it by Java method name. When no activity was obtained, as
 * in debug builds, every wrapper does nothing and returns a fixed fallback, so the game runs
 * without the native side. Purchase results, ad closes and video completions arrive on instance
 * methods that pass them to delegates registered by other objects. It also stores the daily bonus
 * streak in PlayerPrefs, counting calendar days from GetServerTime.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Doodle;
using QuavaVan;

public class Platform : MonoBehaviour
{
    /// <summary>
    /// Parallel tables: entry i of coinSkus, coinCount, adsFree and prices describes the same
    /// product, so all four must keep the same 14-entry order.
    /// </summary>
    public static string[] coinSkus = new string[]{"coin_199", "coin_499", "coin_999", "coin_1999"
        , "coin_4999", "coin_9999", "gold_199", "gold_499", "gold_999", "gold_1999", "gold_4999", "gold_9999"
        ,"gift_01", "gift_02"};
    public static int[] coinCount = new int[]{5000, 13000, 30000, 65000, 170000, 350000, 50, 130, 300, 650, 1700, 3500
        , 0, 0};
    public static bool[] adsFree = new bool[]{false, true, true, true, true, true, false, true, true, true, true, true
        , true, true};
    public static float[] prices = new float[]{1.99f, 4.99f, 9.99f, 19.99f, 49.99f, 99.99f, 1.99f, 4.99f, 9.99f, 19.99f, 49.99f, 99.99f, 4.99f, 19.99f};

    /// <summary>
    /// -1 until the first bonus is claimed, then 0, then one more for each later claim; loaded from
    /// PlayerPrefs in Awake.
    /// </summary>
    private static int bonusCount = 0;
    /// <summary>
    /// Server time of the last claim as a string, "0" before any claim.
    /// </summary>
    private static string bonusTime = "0";

    private OnPurcasePackageSuccess onPurcasePackageSuccess;
    private OnFullSCreenExitClosedListener onFullSCreenExitClosed;
    private OnUnityAdsFinish onUnityAdsFinish;

    /// <summary>
    /// Registration uses multicast delegates: adding the same delegate twice makes it run twice,
    /// and removing it once takes away only one copy.
    /// </summary>
    public void RegisterOnPurchaseListener(OnPurcasePackageSuccess listener){
        onPurcasePackageSuccess += listener;
    }

    public void UnRegisterOnPurchaseListener(OnPurcasePackageSuccess listener){
        onPurcasePackageSuccess -= listener;
    }

    public void RegisterFullScreenExitClosedListener(OnFullSCreenExitClosedListener action){
        onFullSCreenExitClosed += action;
    }

    public void UnRegisterFullScreenExitClosedListener(OnFullSCreenExitClosedListener action){
        onFullSCreenExitClosed -= action;
    }

    public void RegisterVideoAdsFinishListener(OnUnityAdsFinish action){
        onUnityAdsFinish += action;
    }

    public void UnRegisterVideoAdsFinishListener(OnUnityAdsFinish action){
        onUnityAdsFinish -= action;
    }

    public void OnPurchaseSuccess(string skuId){
        Debug.Log("on purchase success: "+skuId);
        if(skuId == null)return;

        // The sound plays only when some listener is registered, and the listeners run before the
        // coins are credited.
        if(onPurcasePackageSuccess != null){
            AudioManager.Instance.PlayBreath();
            onPurcasePackageSuccess(skuId);
        }

        // Linear search by SKU: an unknown SKU credits nothing, while the gift entries credit 0
        // coins but still switch ads off.
        for(int i = 0; i < coinSkus.Length; i++){
            if(skuId.Equals(coinSkus[i])){
                DoodlePref.Instance.AddCoins(coinCount[i]);
                if(adsFree[i]){
                    SetAdsFree();
                }
                break;
            }
        }
    }

    /// <summary>
    /// Runs every registered full-screen close listener, or does nothing when none are registered.
    /// </summary>
    public void HideFullScreenSmallFromAndroid(){
        Debug.Log("hide fullScreen small");
        if(onFullSCreenExitClosed != null){
            onFullSCreenExitClosed();
        }
    }
	
	public static Platform Instance{
		get{
			if(_instance == null)
			{
				// Reuses a Platform already in the scene, otherwise builds one; AddComponent runs
				// Awake at once, so the native setup is done before the getter returns.
				_instance = FindObjectOfType(typeof(Platform)) as Platform;
				if (_instance == null)
				{
					GameObject singleton=new GameObject();
					_instance = singleton.AddComponent<Platform>();
					singleton.name = "Platform";
					DontDestroyOnLoad(singleton);	
				}
			}
			return _instance;
		}
	}

    /// <summary>
    /// Seconds in a day, used to turn server timestamps into day numbers.
    /// </summary>
    private const long XDAY = 24 * 3600;
    private static Platform _instance;
    public static AndroidJavaClass jc;
    public static AndroidJavaObject currentActivity;//java对象 - 用来调用安卓sdk相关的方法
	
	//确保构造函数只被构造唯一的一个对象
	void Awake()
	{
		// The first instance survives scene loads; later ones are destroyed before any setup, so
		// Init, the bonus load and the billing setup run only for the surviving instance.
		if (_instance == null) {
			_instance = this;		
			DontDestroyOnLoad(gameObject);
        } else if (_instance != this) {
			Debug.LogWarning("There is already an instance created (" + _instance.name + "). Destroying new one.");
			Destroy(gameObject);
            return;
		}
		Debug.Log("Platform Awake========");

        Init();
        InitDailyBonus();
        // CreateBilling must come after Init, because it needs currentActivity.
        CreateBilling();
	}
	
	public void Test()
	{
		Debug.Log("platform shit!");
	}

    /// <summary>
    /// 初始化
    /// </summary>
    private void Init()
    {
        Debug.Log("**************Platform Unity Init:" + Debug.isDebugBuild);
        // Debug.isDebugBuild is also true in the editor, so there currentActivity stays null and
        // every native wrapper falls back.
        if (Debug.isDebugBuild !=true)
        {
            if (currentActivity == null)
            {
                jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
            }
        }  
        else
        {
            currentActivity = null;
            return;
        }


        Debug.Log("**************Platform Unity InitX:" + currentActivity);
    }

    public static void HideBar(){
        if(currentActivity != null){
            currentActivity.Call("internalHideBar");
        }
    }

    /// <summary>
    /// call create billing table
    /// </summary>
    public void CreateBilling()
    {
        Debug.Log("Platform creteBilling");
		if (currentActivity != null) {
            // The SKU list crosses to Java as one string joined with '#', for example
            // "coin_199#coin_499#...".
            currentActivity.Call("internalCreateBilling", string.Join("#", coinSkus));
		}
	}

    /// <summary>
    /// call Java billing method
    /// </summary>
    /// <param name="skuid">skuid.</param>
    public static void Billing(string skuid)
    {
        Debug.Log("Platform Billing >_< id:["+skuid+"]");
        if (currentActivity != null)
        {
            currentActivity.Call("internalBilling", skuid);
        }
    }

    /// <summary>
    /// show featureView
    /// </summary>
    public static void ShowFeatureView()
    {
        if (currentActivity != null)
        {
            currentActivity.Call("internalShowFeatureView");
        }
    }

    /// <summary>
    /// hide featureView
    /// </summary>
    public static void HideFeatureView()
    {
        if (currentActivity != null)
        {
            currentActivity.Call("internalHideFeatureView");
        }
    }

    public static bool IsFullScreenSmallReady(){
        Debug.Log("Platform IsFullScreenSmallReady >_<");
        if (currentActivity != null)
        {
            return currentActivity.Call<bool>("internalIsFulScreenSmallReady");
        }
        return false;
    }

    public static bool IsFullScreenSmallShowing(){
        if (currentActivity != null)
        {
            return currentActivity.Call<bool>("internalIsFullScreenSmallShowing");
        }
        return false;
    }

    /// <summary>
    /// show fullScreenView
    /// </summary>
    public static void ShowFullScreenExitSmall()
    {
        Debug.Log("Platform ShowFullScreenExitSmall >_<");
        if (currentActivity != null)
        {
            currentActivity.Call("internalShowFullScreenExitSmall");
            //广告展示成功事件
            if (CheckNetworkAccess())
            {
                // The analytics event is sent only when the network check passes; without an
                // activity the whole call is skipped.
                FlurryAnalysis.Instance.AdsShowEvent();
            }
        }
    }

    /// <summary>
    /// show fullScreenView
    /// </summary>
    public static void ShowFullScreenSmall()
    {
        Debug.Log("Platform ShowFullScreenSmall >_<");
        if (currentActivity != null)
        {
            currentActivity.Call("internalShowFullScreenSmall");
            //广告展示成功事件
            if (CheckNetworkAccess())
            {
                FlurryAnalysis.Instance.AdsShowEvent();
            }
        }
    }

    /// <summary>
    /// hide fullScreenView
    /// </summary>
    public static void HideFullScreenSmall()
    {
        Debug.Log("Platform HideFullScreenSmall >_<");
        if (currentActivity != null)
        {
            currentActivity.Call("internalHideFullScreenSmall");
        }
    }

    /// <summary>
    /// is ads free.
    /// </summary>
    /// <returns><c>true</c>, if ads free was ised, <c>false</c> otherwise.</returns>
    public static bool IsAdsFree()
    {
        Debug.Log("Platform IsAdsFree >_<"+currentActivity);
        if (currentActivity != null)
        {
            return currentActivity.Call<bool>("internalIsAdsFree");
        }
        return false;
    }

    /// <summary>
    /// set the currentActivtiy to ads free.
    /// </summary>
    public static void SetAdsFree()
    {
        Debug.Log("Platform SetAdsFree >_<"+currentActivity);
        if (currentActivity != null)
        {
            currentActivity.Call("setAdsFree", true);
        }
    }

    /// <summary>
    /// 显示fakeLoading的剩余时间
    /// </summary>
    /// <returns>The time left.</returns>
    public static long GetTimeLeft()
    {
        //返回-1表示fakeLoading已经结束， fakeLoading 还没有开始
        if (currentActivity != null)
        {
            return currentActivity.Call<long>("internalGetTimeLeft");
        }
        return -1;
    }

    /// <summary>
    /// hide fakeLoading
    /// </summary>
    public static void HideFakeLoading()
    {
        Debug.Log("Platform HideFaceLoading >_<"+currentActivity);
        if (currentActivity != null)
        {
            currentActivity.Call("internalHideFakeLoading");
        }
    }

    /// <summary>
    /// get Server's time
    /// </summary>
    /// <returns>The server time.</returns>
    public static long GetServerTime()
    {
        Debug.Log("Platform GetServerTime >_<");
        if (currentActivity != null)
        {
            return currentActivity.Call<long>("internalGetServerTime");
        }
        return -1;
    }

    ///调用android的moregames
    public static void ShowMoreGames()
    {
        Debug.Log("Platform ShowMoreGames >_<");
        if (currentActivity != null)
        {
            currentActivity.Call("internalMoreGames");
        }
    }

    public static void Rating()
    {
        Debug.Log("Platform Rating >_<");
        // Forces the singleton into existence, so Awake has tried to fetch currentActivity before
        // it is checked below.
        MakeSureInstance();
        if (currentActivity != null)
        {
            currentActivity.Call("internalRating");
        }
    }

    private static void MakeSureInstance()
    {
        if(_instance != null)return;
        // Test only logs; the call is there to trigger the Instance getter.
        Platform.Instance.Test();
    }

    /// <summary>
    /// 检查网络访问.
    /// </summary>
    public static bool CheckNetworkAccess()
    {
        Debug.Log("platform CheckNetworkAccess");
        if (currentActivity != null)
        {
            return currentActivity.Call<bool>("CheckNetworkAccess");
        }
        //返回true 是为了调试unity方便
        return true;
    }

    /// <summary>
    /// 记录flurry的事件
    /// </summary>
    /// <param name="eventName">Event name.</param>
    public static void FlurryLogEvent(string eventName)
    {
        if (currentActivity != null)
        {
            currentActivity.Call("flurryLogEvent", eventName);
        }
    }

    public static void FlurryLogEventMap(string title, string name, string value)
    {
        if (currentActivity != null)
        {
            currentActivity.Call("flurryLogEventMap", title, name, value);
        }
    }

    private static void InitDailyBonus()
    {
        // -1 and "0" are the never-claimed defaults that GetBonusCount and SetBonusCount test for.
        bonusCount = PlayerPrefs.GetInt("BonusCount", -1);
        bonusTime = PlayerPrefs.GetString("BonusTime", "0");
    }

    public static int GetBonusAlreadyGot()
    {
        return bonusCount;
    }

    /// <summary>
    /// Returns the streak index to offer today: -1 when the server time is unavailable or a claim
    /// was already made on the current day, 0 before the first claim, otherwise bonusCount + 1.
    /// Example: bonusCount 2, last claim on day 19000, server day 19001, gives 3; a gap of several
    /// days also gives 3, so the streak is not reset.
    /// </summary>
    public static int GetBonusCount()
    {
        long serverTime =  GetServerTime();
        if(serverTime <= 0){
            return -1;
        }
        long lastBonusTime = 0;
        // An unparsable stored time is treated as now, which makes days 0 and so reports nothing
        // claimable.
        if(!long.TryParse(bonusTime, out lastBonusTime)){
            lastBonusTime = serverTime;
        }
        // Day numbers come from whole-day division, so two times only seconds apart on either side
        // of a multiple of 86,400 already count as one day apart.
        long days = (serverTime / XDAY) - (lastBonusTime / XDAY);
        Debug.Log("days: "+lastBonusTime + "  "+serverTime+"  "+days + "   " + bonusCount);
        // Checked after the server time, so even the first bonus needs a positive server time.
        if(bonusCount == -1){ //first play get a bonus
            return 0;
        }

        if(days < 1){ //within one day
            return -1;
        }
        return bonusCount + 1;
    }

    /// <summary>
    /// Records a claim with the same day logic as GetBonusCount: the first claim sets the count to
    /// 0, a claim on a later day adds 1, and another claim on the same day changes nothing; count
    /// and time go straight to PlayerPrefs.
    /// </summary>
    public static void SetBonusCount()
    {
        Debug.Log("SetBonusCount----------------------------------");
        long serverTime = GetServerTime();
        if(serverTime <= 0){
            return;
        }
        long lastBonusTime = 0;
        if(!long.TryParse(bonusTime, out lastBonusTime)){
            lastBonusTime = serverTime;
        }
        long days = (serverTime / XDAY) - (lastBonusTime / XDAY);
        Debug.Log("days: "+lastBonusTime + "  "+serverTime+"  "+days);
        if(bonusCount == -1){ //first play get a bonus
            bonusCount = 0;
            bonusTime = serverTime.ToString();
            PlayerPrefs.SetInt("BonusCount", bonusCount);
            PlayerPrefs.SetString("BonusTime", bonusTime);
            return;
        }

        if(days > 0){//first enter this day
            bonusCount ++;
            bonusTime = serverTime.ToString();
            PlayerPrefs.SetInt("BonusCount", bonusCount);
            PlayerPrefs.SetString("BonusTime", bonusTime);
        }
    }

    public static string GetPhoneModel(){
        if (currentActivity != null)
        {
            return currentActivity.Call<string>("getModel");
        }
        return string.Empty;
    }

    public static void ShareImage(string imagePath, string text, int extraData){
        if (currentActivity != null)
        {
            currentActivity.Call("shareImage", imagePath, text, extraData);
        }
    }

    public static void ToastLong(string toastString){
        if (currentActivity != null)
        {
            currentActivity.Call("showToastLong", toastString);
        }
    }

    public static void ToastShort(string toastString){
        if (currentActivity != null)
        {
            currentActivity.Call("showToastShort", toastString);
        }
    }

    /// <summary>
    /// Must be run with StartCoroutine: it calls onStart, waits for the frame to finish rendering
    /// so ReadPixels copies a complete frame, saves the whole screen as a PNG under
    /// persistentDataPath and passes the file path to onFinish.
    /// </summary>
    public IEnumerator TakeScreenshot(System.Action onStart, System.Action<string> onFinish) {
        if(onStart != null){
            onStart();
        }

        // wait for graphics to render
        yield return new WaitForEndOfFrame();
        ToastLong("Wait a moment, we are taking a photo..");
        // create a texture to pass to encoding
        int width = Screen.width;
        int height = Screen.height;
        Texture2D texture = new Texture2D(width, height, TextureFormat.RGB24, false);

        // put buffer into texture
        texture.ReadPixels(new Rect(0f, 0f, width, height), 0, 0);
        texture.Apply();

        byte[] bytes = texture.EncodeToPNG();
        // The PNG bytes are already encoded, so the texture can be released before the file is
        // written.
        Destroy(texture);

        // block to open the file and write the bytes
        string imagePath = Application.persistentDataPath + "/" + System.DateTime.Now.ToFileTime().ToString() + ".png";
        // The file name comes from ToFileTime of the current clock, so successive screenshots get
        // different names.
        System.IO.File.WriteAllBytes(imagePath, bytes);
        if(onFinish != null){
            onFinish(imagePath);
        }
    }


    /// <summary>
    /// 获取手机的总内存大小
    /// </summary>
    /// <returns>The phone memory.</returns>
    public static long GetPhoneMemory()
    {
        Debug.Log("Platform GetPhoneMemory >_<");
        if (currentActivity != null)
        {
            return currentActivity.Call<long>("getPhoneMemory");
        }
        // Fallback values here and below are returned only when no activity exists.
        return 400;
    }


    /// <summary>
    /// 获取手机的SDK版本
    /// </summary>
    /// <returns>The API level.</returns>
    public static int GetAPILevel()
    {
        Debug.Log("Platform GetAPILevel >_<");
        if (currentActivity != null)
        {
            return currentActivity.Call<int>("getAPILevel");
        }
        return 20; //不支持高斯模糊
    }

    public static void SetNotificationStatus(bool isNotificationOn)
    {
        Debug.Log("Platform SetNotification >_<"+currentActivity);
        if (currentActivity != null)
        {
            currentActivity.Call("setNotificationStatus", isNotificationOn);
        }
    }

    public static bool IsNotificationOn(){
        Debug.Log("Platform IsNotificationOn >_<"+currentActivity);
        if (currentActivity != null)
        {
            return currentActivity.Call<bool>("isNotificationOn");
        }
        return true;
    }

    public static void SetNotificationAlarm(){
        Debug.Log("Platform SetNotificationAlarm >_<"+currentActivity);
        if (currentActivity != null)
        {
            currentActivity.Call("setNotificationAlarm");
        }
    }

    public void OnApplicationQuit(){
        // Clears the static reference on quit, so the Instance getter will not hand out the
        // destroyed object.
        Destroy(gameObject);
        _instance = null;
    }

    /// <summary>
    /// Notifies every delegate registered with RegisterVideoAdsFinishListener, or does nothing when
    /// none are registered.
    /// </summary>
    public void UnityAdsCallBack(){
        Debug.Log("Platform UnityAdsCallBack");
        if(onUnityAdsFinish != null){
            onUnityAdsFinish();
        }
    }

    /// <summary>
    /// check unity ads ready
    /// </summary>
    /// <returns> if unity ads ready, return true, otherwise false</returns>
    public static bool IsUnityAdsReady(){
        Debug.Log("Platform IsUnityAdsReady >_<");
        if (currentActivity != null)
        {
            return currentActivity.Call<bool>("IsUnityAdsReady");
        }
        return false;
    }

    /// <summary>
    /// show unity ads
    /// </summary>
    public static void ShowRewardVideoUnityAds(){
        Debug.Log("Platform ShowRewardVideoUnityAds >_<");
        if (currentActivity != null)
        {
            currentActivity.Call("ShowRewardVideoUnityAds");
        }
    }

    /// <summary>
    /// Defers HideBar until the end of the current frame when it is run as a coroutine.
    /// </summary>
    IEnumerator HideBarDelay(){
        yield return new WaitForEndOfFrame();
        HideBar();
    }
}
