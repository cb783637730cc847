// Stands in for Mobile Native Popups' rate dialog (MobileNativeRateUs, MNDialogResult): Start shows the
// dialog and, on the next frame, reports the answer set in Answer (a test sets it; default REMIND);
// RATED opens the store page, as the device would.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum MNDialogResult { YES, NO, RATED, REMIND, DECLINED }

public class MobileNativeRateUs
{
	public static MNDialogResult Answer = MNDialogResult.REMIND;
	public static readonly List<MobileNativeRateUs> Shown = new List<MobileNativeRateUs>();

	public string title, message, yes, later, no, androidAppUrl, appleId;
	public Action<MNDialogResult> OnComplete;

	public MobileNativeRateUs(string title, string message, string yes, string later, string no)
	{
		this.title = title;
		this.message = message;
		this.yes = yes;
		this.later = later;
		this.no = no;
	}

	public void SetAndroidAppUrl(string url) => androidAppUrl = url;

	public void SetAppleId(string id) => appleId = id;

	public void Start()
	{
		Shown.Add(this);
		Debug.Log("[RateUs] " + title + ": " + Answer);
		MNDialogResult answer = Answer;
		PluginHost.Later(() =>
		{
			if (answer == MNDialogResult.RATED)
				Application.OpenURL(androidAppUrl);
			OnComplete?.Invoke(answer);
		});
	}
}
