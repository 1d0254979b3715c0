/*
 * Bridges the game to an Android Java helper. Most calls fetch the static "util" object of
 * com.util.JniUtil and invoke a named method on it, and on other platforms they only log. ShowRate
 * uses request counters stored in PlayerPrefs and remote values to decide whether to open the
 * rating dialog, and showResultAd uses that answer to hold back the native result ad on the same
 * call. callPay keeps the caller's WatchingVedio in a static field until ReceiverResult gets a
 * JSON result string and reports success or failure to it.
 */
using UnityEngine;
using Assets.Scripts.Common;
using UnityEngine.UI;

namespace Assets.Scripts.Common
{
    public class AndroidUtil : MonoBehaviour
    {
        /// <summary>
        /// Returns true only when it opens the dialog on this call. The "rate_reqcount" counter is
        /// tested before it is incremented, and it is saved on every call whatever the outcome.
        /// "showRateCount" counts the times the dialog was due. "isShow" becomes nonzero after a
        /// Yes press, or once the dialog has been due more than five times, and that stops the
        /// dialog for good.
        /// </summary>
        public bool ShowRate(Transform comment)
        {
            bool flag = false;
            int rateShowCount = PlayerPrefs.GetInt("showRateCount", 0);
            int reqCount = PlayerPrefs.GetInt("rate_reqcount", 0);
            int isshow = PlayerPrefs.GetInt("isShow", 0);

            // On Android the remote flag decides. On other platforms, or if the Java call throws,
            // the default true lets the check run.
            if (getBoolValue("isShowRate", true))
            {
                // Example with the defaults 3 and 3, which are used off Android: the test needs
                // reqCount > 3 and reqCount % 3 == 1. So the dialog is due when the stored count
                // is 4, 7, 10 and so on, one call in three.
                int index = getIntValue("rate_index", rate_index);
                int interval = getIntValue("rate_interval", rate_interval);

                //请求次数超过 rate_index 且满足间隔条件时，显示好评弹框
                if (reqCount > index && reqCount % interval == interval - 2)
                {
                    Debug.Log("广告页面是否显示：" + isshow);
                    if (isshow == 0)
                    {
                        rateShowCount++;
                        PlayerPrefs.SetInt("showRateCount", rateShowCount);
                        // The sixth time the dialog is due it is not shown. isShow is set instead,
                        // so every later call skips to returning false.
                        if (rateShowCount > 5)
                        {
                            ++isshow;
                            PlayerPrefs.SetInt("isShow", isshow);
                            flag = false;
                        }
                        else
                        {
                            flag = true;
                            comment.gameObject.SetActive(true);
                            Debug.Log(comment.gameObject.activeSelf);

                            // Listeners are cleared before adding, so repeated showings do not
                            // stack handlers that would fire the rate action several times for one
                            // press.
                            comment.Find("Comment/Yes").GetComponent<Button>().onClick.RemoveAllListeners();
                            comment.Find("Comment/Yes").GetComponent<Button>().onClick.AddListener(() =>  //好评弹框中允许按钮监听事件
                            {
                                callAndroid(ACTION_RATE); // 进入应用商店评论
                                if (_eventInterface != null)
                                {
                                    _eventInterface(AdType.Active_showRate);
                                }
                                comment.gameObject.SetActive(false);
                                // isshow is the local captured by the lambda. Incrementing and
                                // saving it makes "isShow" nonzero, which blocks the dialog on all
                                // later calls.
                                ++isshow;
                                PlayerPrefs.SetInt("isShow", isshow); //设置只能弹出一次

                            });
                            comment.Find("Comment/No").GetComponent<Button>().onClick.RemoveAllListeners();
                            // No only hides the dialog and saves nothing, so the dialog can come
                            // back at the next due count until the limit of five is passed.
                            comment.Find("Comment/No").GetComponent<Button>().onClick.AddListener(() => //好评弹框中取消按钮监听事件
                            {
                                comment.gameObject.SetActive(false);     //取消弹框

                            });
                        }

                    }
                    else
                    {

                        flag = false;
                    }
                }
            }
            reqCount++;  //请求次数加1
            PlayerPrefs.SetInt("rate_reqcount", reqCount);
            Debug.Log("reqCount：" + reqCount);
            return flag;

        }
        public void showResultAd(Transform comment, bool isSupportNative, float top)
        {

            // ShowRate runs first and also advances the request counter, so every result-ad
            // request counts toward the rating schedule.
            bool isShowRate = ShowRate(comment);  //自显示评论弹框

            Debug.Log("好评广告 >>> showResultAd:" + isSupportNative + " top:" + top + "  isShowRate:" + isShowRate);
            if (Application.platform == RuntimePlatform.Android)
            {
                try
                {
                    AndroidJavaObject activityObj = new AndroidJavaClass("com.util.JniUtil").GetStatic<AndroidJavaObject>("util");
                    // While the rating dialog is up, the native method is still called, but with
                    // false and 0, and the method returns before the success log.
                    if (isShowRate) //显示好评弹框时
                    {
                        activityObj.Call("showResultAd", false, 0f);
                        return;
                    }
                    else
                    {
                        activityObj.Call("showResultAd", isSupportNative, top);      //非好评 显示结算广告
                    }
                }
                catch
                {
                    Debug.Log("广告调用失败---------showResultAd----------结束广告");
                }
                Debug.Log("===showResultAd--Succeeded");
            }
        }



        /// <summary>
        /// 展示原生广告
        /// </summary>
        /// <param name="top"></param>   以左下角为原点的位置
        public static void showNativeView(float top)
        {

            Debug.Log("原生广告 >>> showNativeView :" + top);
            Debug.Log(string.Format("" +
                "Screen.width:{0},Screen.height:{1}",
                Screen.width, Screen.height));
            if (Application.platform == RuntimePlatform.Android)
            {
                try
                {
                    AndroidJavaObject activityObj = new AndroidJavaClass("com.util.JniUtil").GetStatic<AndroidJavaObject>("util");
                    activityObj.Call("showNativeView", top);

                    Debug.Log("===showNativeView--succeeded");
                }
                catch
                {
                    Debug.Log("广告调用失败---------showNativeView----------原生广告");
                }

            }
        }
        /// <summary>
        /// 展示常驻广告(插屏)
        /// </summary>
        /// <param name="isSupportNative"></param>        是否支持原生优先
        /// <param name="top"></param>                    以左下角为原点的位置
        public static void showPauseAd(bool isSupportNative, float top)
        {
            Debug.Log("暂停广告(插屏) >>> showPauseAd:" + isSupportNative + " top:" + top);
            if (Application.platform == RuntimePlatform.Android)
            {
                try
                {
                    AndroidJavaObject activityObj = new AndroidJavaClass("com.util.JniUtil").GetStatic<AndroidJavaObject>("util");
                    activityObj.Call("showPauseAd", isSupportNative, top);
                    Debug.Log("===showPauseAd--succeeded");
                }
                catch
                {
                    Debug.Log("广告调用失败---------showPauseAd----------暂停广告");
                }

            }

        }

        /// <summary>
        /// 展示banner
        /// </summary>
        public static void ShowBannerAd()
        {
            try
            {
                Debug.Log("展示Banner >>> showBannerAd");
                AndroidUtil.callAndroid(AndroidUtil.ACTION_BANNER_SHOW);
            }
            catch
            {
                Debug.Log("广告调用失败---------callPay----------视频广告");
            }
        }

        /// <summary>
        /// 隐藏banner
        /// </summary>
        public static void HideBannerAd()
        {
            AndroidUtil.callAndroid(AndroidUtil.ACTION_BANNER_HIDE);
        }

        /// <summary>
        /// 关闭原生广告
        /// </summary>
        public static void closeNativeView() {

            Debug.Log("关闭原生广告 >>> closeNativeView");
            if (Application.platform == RuntimePlatform.Android) {
                AndroidJavaObject activityObj = new AndroidJavaClass("com.util.JniUtil").GetStatic<AndroidJavaObject>("util");
                activityObj.Call("closeNativeView");
            }
        }


        /// <summary>
        /// Delegate for _eventInterface. ShowRate raises it with AdType.Active_showRate when the
        /// player presses Yes, and only if a handler is attached.
        /// </summary>
        public delegate void OnInterfaceEven(AdType type);
        public event OnInterfaceEven _eventInterface;


        /// <summary>
        /// On Android the Java value is returned whenever the call succeeds. defaultV is used only
        /// on other platforms or when the call throws, and the bool and string variants below work
        /// the same way.
        /// </summary>
        public static int getIntValue(string key, int defaultV)
        {

            try
            {
                if (Application.platform == RuntimePlatform.Android)
                {
                    AndroidJavaObject activityObj = new AndroidJavaClass("com.util.JniUtil").GetStatic<AndroidJavaObject>("util");
                    return activityObj.Call<int>("getIntValue", key);
                }
            }
            catch (System.Exception)
            {

            }

            return defaultV;
        }

        public static bool getBoolValue(string key, bool flag)
        {

            try
            {
                if (Application.platform == RuntimePlatform.Android)
                {
                    AndroidJavaObject activityObj = new AndroidJavaClass("com.util.JniUtil").GetStatic<AndroidJavaObject>("util");
                    return activityObj.Call<bool>("getBoolValue", key);
                }
            }
            catch (System.Exception)
            {

            }

            return flag;

        }

        public static string getStringValue(string key, string dv)
        {
            try
            {
                if (Application.platform == RuntimePlatform.Android)
                {
                    AndroidJavaObject activityObj = new AndroidJavaClass("com.util.JniUtil").GetStatic<AndroidJavaObject>("util");
                    return activityObj.Call<string>("getStringValue", key);
                }
            }
            catch (System.Exception)
            {

            }

            return dv;

        }

        public static bool _isAudit = false;

        private static int STATE_PAUSE = 10;
        private static int STATE_RESUME = 20;   // 从暂停状态回到前台
        private static int STATE_FINISH = 30;

        /// <summary>
        /// Action codes passed to callAndroid and forwarded to the Java jniCall. ShowRate sends
        /// ACTION_RATE, and the banner methods send ACTION_BANNER_SHOW and ACTION_BANNER_HIDE.
        /// </summary>
        public static int ACTION_SHARE = 1100;
        public static int ACTION_SHARE_SUCCESS = 1101;
        public static int ACTION_SHARE_FAIL = 1102;// 分享

        public static int ACTION_FEEDBACK = 1110;// 反馈

        public static int ACTION_RATE = 1201;
        public static int ACTION_RATE_SYS = 1202;// 去评价

        public static int ACTION_EXIT = 1301;
        public static int ACTION_EXIT_BACK = 1302;// 退出弹窗返回游戏弹窗

        public static int ACTION_AD_PAUSE = 2000;// 暂停页常驻广告点击
        public static int ACTION_AD_PAUSE_CLOSE = 2106;
        public static int ACTION_AD_RESULT = 2001;// 结算广告
        public static int ACTION_MORE = 2002;// 更多游戏
        public static int ACTION_AD_WATCH = 2200;// 看视频广告
        public static int ACTION_AD_WATCH_NEW = 1999;// 看视频广告
        public static int ACTION_TO_APP = 2003;//跳转到应用市场
        public static int ACTION_TO_APP_RANDOM = 2008;

        public static int ACTION_TO_WECHAT = 2004;// 跳转到微信公众号
        public static int ACTION_TO_WECHAT_AUTO = 2005;// 复制公众号到剪贴板自动跳转到微信
        public static int ACTION_ATTENTION_WECHAT = 2006;// 跳转到微信公众号

        public static int ACTION_EXCHANGE_CODE = 2007;// 兑换码

        public static  int ACTION_RANKS = 3000;// 排行榜
        public static int ACTION_RANKS_LOGIN = 3001;// 微信授权登录
        public static int ACTION_RANKS_SUBMIT = 3002;// 提交得分

        public static int ACTION_BANNER_SHOW = 2102;// 展示banner
        public static int ACTION_BANNER_HIDE = 2103;// 隐藏banner


        
        /// <summary>
        /// Fallback values for the remote "rate_interval" and "rate_index" keys read in ShowRate.
        /// </summary>
        public static int rate_interval = 3;
        public static int rate_index = 3;

        public static string isOpenVideo = "isOpenVideo";




        /// <summary>
        /// On Android, forwards the code to jniCall on JniUtil's util object; elsewhere it only
        /// logs the code.
        /// </summary>
        public static void callAndroid(int actionCode) {
            Debug.Log("事件码 >>> callAndroid actionCode:" + actionCode);
            

            if (Application.platform == RuntimePlatform.Android) {
                AndroidJavaClass jc = new AndroidJavaClass("com.util.JniUtil");
                AndroidJavaObject advertisingObject = jc.GetStatic<AndroidJavaObject>("util");
                advertisingObject.Call("jniCall", actionCode);
            }
        }

        /// <summary>
        /// Calls Vibrate on Unity's current Android activity rather than on JniUtil. A failure is
        /// caught and logged with its message.
        /// </summary>
        public static void Vibrate(int s) {
            if (Application.platform == RuntimePlatform.Android)
            {
                try
                {
                    AndroidJavaObject activityObj = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
                    activityObj.Call("Vibrate", s);
                    Debug.Log("震动成功");
                }
                catch (System.Exception e)
                {
                    Debug.Log("震动失败 : " + e.Message);
                }

            }

        }

        /// <summary>
        /// Static so that ReceiverResult finds the pending callback on whichever AndroidUtil
        /// instance it runs. Only one pending request is kept, and each callPay replaces it.
        /// </summary>
        private static WatchingVedio _mWatchi;
        public static void callPay(int actionCode, WatchingVedio watch) {

            _mWatchi = watch;


            Debug.Log("视频广告 >>> callAndroid actionCode:" + actionCode);
            if (Application.platform == RuntimePlatform.Android) {
                try
                {
                    AndroidJavaClass jc = new AndroidJavaClass("com.util.JniUtil");
                    AndroidJavaObject advertisingObject = jc.GetStatic<AndroidJavaObject>("util");
                    advertisingObject.Call("callPay", actionCode);
                    Debug.Log("===callPay--Succeeded");
                }
                catch
                {
                    Debug.Log("广告调用失败---------callPay----------视频广告");
                }
            } else {
                // Off Android there is no native player, so a result with flag 0 is fed straight
                // back, and ReceiverResult reports it as a failure.
                new AndroidUtil().ReceiverResult("{\"code\":" + actionCode + ",\"flag\":0}");
            }
            
        }

        /// <summary>
        /// Success needs the exact string {"code":2200,"flag":1}. Any other code, flag or
        /// formatting, spacing included, calls _mPlayFailure. Example: callPay(2200, w) in the
        /// editor produces {"code":2200,"flag":0}, so w._mPlayFailure runs.
        /// </summary>
        public void ReceiverResult(string json) {
            Debug.Log("===android call data:" + json);
            if (_mWatchi != null) {
                if ("{\"code\":2200,\"flag\":1}".Equals(json)) {
                    _mWatchi._mPlaySuccess();
                } else {
                    _mWatchi._mPlayFailure();
                }
            }
            // Clearing the field means only the first result after a callPay reaches the callback.
            // Later results are only logged.
            _mWatchi = null;
        }

    }
}
