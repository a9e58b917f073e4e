/*
 * Static helpers for parsing enum names, starting a screenshot, building a resource path string,
 * and round-tripping DateTime through a caret-separated text form that StringToDateTime reads back
 * from DateTimeToString.
 */
using System;
using System.IO;
using UnityEngine;

public static class CommonUtil
{
	//------------------------------------------------------------------
	//
	//	Type에 맞는 값으로 string변환
	//
	//------------------------------------------------------------------
	public static T EnumParse<T> (string str)
	{
		// Throws for a null, empty or unknown name; the cast unboxes, so T must be the enum type
		// itself.
		return (T)Enum.Parse(typeof(T), str);
	}

	//------------------------------------------------------------------
	//
	//	Screen Shot
	//
	//------------------------------------------------------------------
	public static string ScreenCaptures()
	{
		// On mobile the capture's file name is taken relative to persistentDataPath, so the
		// returned path is built there too.
		string screenshotPath = Application.persistentDataPath;
		screenshotPath = Path.Combine(screenshotPath, "ScreenShot.png");
		// Unity writes the file at the end of the frame, so the returned path may not exist yet
		// when this returns.
		ScreenCapture.CaptureScreenshot("ScreenShot.png");
		return screenshotPath;
	}

	//------------------------------------------------------------------
	//
	//	Safe File From Reseource
	//
	//------------------------------------------------------------------
	public static string ResoucesSharePicturePath(string str)
	{
		var filePath = "jar:file://" + Application.dataPath + string.Format("\\Resources\\Share\\{0}",str);
		Debug.Log(File.Exists(filePath));
		return filePath;
	}


	//------------------------------------------------------------------
	//
	//	DateTime String Parsing
	//
	//------------------------------------------------------------------
	public static string DateTimeToString(DateTime time)
	{
		// No zero padding and no milliseconds, e.g. month 3, day 7 at 9:05:00 gives ...^3^7^9^5^0.
		return string.Format("{0}^{1}^{2}^{3}^{4}^{5}", time.Year, time.Month, time.Day, time.Hour, time.Minute, time.Second);
	}

	public static DateTime StringToDateTime(string str)
	{
		var arr = str.Split(new char[] { '^' });

		// Empty or short strings fall back to local now; extra fields are ignored, and non-numeric
		// or out-of-range parts throw.
		if(arr.Length < 6)
		{
			return System.DateTime.Now;
		}
		return new System.DateTime(int.Parse(arr[0]), int.Parse(arr[1])
		                               ,int.Parse(arr[2]),int.Parse(arr[3]),int.Parse(arr[4]),int.Parse(arr[5]));
	}
}
