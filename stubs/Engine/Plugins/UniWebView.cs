// Stand-in for the UniWebView plug-in (2.x API): keeps the page or HTML it is given and raises the events; nothing is shown or fetched.
using System;
using System.Collections.Generic;
using UnityEngine;

public struct UniWebViewEdgeInsets
{
	public int top, left, bottom, right;
	public UniWebViewEdgeInsets(int top, int left, int bottom, int right) { this.top = top; this.left = left; this.bottom = bottom; this.right = right; }
}

// A "uniwebview://path?key=value&..." URL followed in the page.
public class UniWebViewMessage
{
	public string rawMessage { get; private set; }
	public string scheme { get; private set; }
	public string path { get; private set; }
	public Dictionary<string, string> args { get; private set; }

	public UniWebViewMessage(string rawMessage)
	{
		this.rawMessage = rawMessage;
		args = new Dictionary<string, string>();
		string rest = rawMessage ?? "";
		int s = rest.IndexOf("://", StringComparison.Ordinal);
		scheme = s >= 0 ? rest.Substring(0, s) : "";
		if (s >= 0) rest = rest.Substring(s + 3);
		int q = rest.IndexOf('?');
		path = Uri.UnescapeDataString(q >= 0 ? rest.Substring(0, q) : rest).TrimEnd('/');
		if (q < 0) return;
		foreach (string pair in rest.Substring(q + 1).Split('&'))
		{
			if (pair.Length == 0) continue;
			int e = pair.IndexOf('=');
			args[Uri.UnescapeDataString(e >= 0 ? pair.Substring(0, e) : pair)] = e >= 0 ? Uri.UnescapeDataString(pair.Substring(e + 1)) : "";
		}
	}
}

public static class UniWebViewHelper
{
	public static bool RunningOnRetinaIOS() { return false; }
}

public class UniWebView : MonoBehaviour
{
	public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
	public delegate void LoadBeginDelegate(UniWebView webView, string loadingUrl);
	public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);
	public delegate void EvalJavaScriptFinishedDelegate(UniWebView webView, string result);
	public delegate bool WebViewShouldCloseDelegate(UniWebView webView);

	public event LoadCompleteDelegate OnLoadComplete;
	public event LoadBeginDelegate OnLoadBegin;
	public event ReceivedMessageDelegate OnReceivedMessage;
	public event EvalJavaScriptFinishedDelegate OnEvalJavaScriptFinished;
	public event WebViewShouldCloseDelegate OnWebViewShouldClose;

	public string url;
	public UniWebViewEdgeInsets insets;
	public bool autoShowWhenLoadComplete;
	public bool showSpinnerWhenLoading { get; private set; }
	public bool visible { get; private set; }
	// The HTML last given to LoadHTMLString (null after Load of a url).
	public string html { get; private set; }
	public string baseUrl { get; private set; }

	public void SetShowSpinnerWhenLoading(bool show) { showSpinnerWhenLoading = show; }

	public void Load() { Load(url); }

	public void Load(string aUrl)
	{
		url = aUrl;
		html = null;
		if (OnLoadBegin != null) OnLoadBegin(this, url);
		Complete();
	}

	public void LoadHTMLString(string htmlString, string baseUrl)
	{
		html = htmlString;
		this.baseUrl = baseUrl;
		Complete();
	}

	void Complete()
	{
		if (autoShowWhenLoadComplete) visible = true;
		if (OnLoadComplete != null) OnLoadComplete(this, true, null);
	}

	public void Show() { visible = true; }
	public void Hide() { visible = false; }

	// Follows a link in the page: raises OnLoadBegin; a uniwebview:// link raises OnReceivedMessage, any other loads that page.
	public void Navigate(string link)
	{
		if (link != null && link.StartsWith("uniwebview://", StringComparison.OrdinalIgnoreCase))
		{
			if (OnLoadBegin != null) OnLoadBegin(this, link);
			if (OnReceivedMessage != null) OnReceivedMessage(this, new UniWebViewMessage(link));
		}
		else Load(link);
	}

	// The back button / close gesture of the web view: it closes when the handler agrees.
	public void Close()
	{
		bool close = OnWebViewShouldClose == null || OnWebViewShouldClose(this);
		if (close) { visible = false; Destroy(this); }
	}
}
