/*
 * Drives a web view that loads a remote HTML page and can be shown, hidden or paused from other
 * scripts. Awake derives a density factor, kept in a static field, and uses it to set the right
 * inset before Start configures the view and loads the page. On Android, show, hide and
 * pauseWebview also call page functions through javascript: URLs.
 */
using UnityEngine;

using System;

public class WebObjScript : MonoBehaviour
{

    public UniWebView webView;
    public static float density = 1;

    // Use this for initialization
    void Awake()
    {
        // Android takes density from MainScript. Other platforms divide the helper's screen width
        // by the reference resolution width; for example, 375 / 750 gives 0.5 and a right inset of
        // 44.
        if (PlatformUtil.isAndroid())
        {
            density = MainScript.density;
        }
        else
        {
            float width = UniWebViewHelper.screenWidth;

            float resolutionWidth = ScreenResolution.width;

            density = width / resolutionWidth;




        }

        webView.insets.left = 0;
        // The 88-unit right margin is scaled by density and truncated to whole units.
        webView.insets.right = (int)(88 * density);
        webView.insets.top = 0;
        webView.insets.bottom = 0;

        Debug.LogError("ScreenSizeAfter_______density_____" + density);
    }

    // Use this for initialization
    void Start()
    {

        webView.LoadWithOverviewMode(false);
        webView.SetShowSpinnerWhenLoading(false);
        webView.SetHorizontalScrollBarShow(false);
        webView.SetVerticalScrollBarShow(false);
        webView.backButtonEnable = false;
        // A random number from 0 to 9999 is appended as t, so the URL changes between launches.
        // iOS and other platforms differ only in the channel value.
        var num = UnityEngine.Random.Range(0, 10000);
        var url = "https://s.jaltavex.com/static/html/publicity.html?channel=ad_kalimba&t=" + num;
        if (PlatformUtil.isIOS())
        {
            url = "https://s.jaltavex.com/static/html/publicity.html?channel=ios_kalimba&t=" + num;
        }
        else
        {
            url = "https://s.jaltavex.com/static/html/publicity.html?channel=ad_kalimba&t=" + num;
        }

        webView.Load(url);

    }

    public void show()
    {
        base.gameObject.SetActive(true);
        webView.enabled = true;
        // Show runs only when the view is not already on screen, so repeated calls do not re-run
        // played().
        if (!webView.isWebViewShowing)
        {
            webView.Show(false);
            if (PlatformUtil.isAndroid())
            {
                webView.Load("javascript:played()");
            }



        }
    }
    public void hide()
    {
        base.gameObject.SetActive(false);
        webView.enabled = false;
        if (webView.isWebViewShowing)
        {
            // paused() is sent while the page is still showing, before the view is hidden.
            if (PlatformUtil.isAndroid())
            {
                webView.Load("javascript:paused()");
            }
            webView.Hide(false);
        }

    }

    public void pauseWebview()
    {
        // Only the page is paused; the view stays visible and enabled.
        if (webView.isWebViewShowing)
        {
            if (PlatformUtil.isAndroid())
            {
                webView.Load("javascript:paused()");
            }

        }
    }
	// Update is called once per frame
	void Update () {
	
	}
}
