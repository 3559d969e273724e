/*
 * Static accessors for device and locale data. Most pass through Cross.Android.UserData, while the
 * device id can fall back to a value stored locally.
 */
using System;
using System.Text;
using UnityEngine;

public class Utility : Cross.Singleton<Utility>
{
	private const string DeviceIdKey = "Utility.DeviceIdKey";
	
	public static bool Japanese {
		get {
			// The comparison is case-insensitive, so "JP" and "jp" both count as Japanese.
			return CountryCode.ToLower() == "jp";
		}
	}
	
	public static string AdvertisingId {
		get {
			return Cross.Android.UserData.AdvertisingId;
		}
	}
	
	public static string DeviceId {
		get {
			// Tries the platform device id, then the MAC address, then the value last stored
			// through the setter, and returns an empty string if none exists.
			string id = string.Empty;
			id = Cross.Android.UserData.DeviceId;
			if (!string.IsNullOrEmpty(id)) {
				return id;
			}
			id = Cross.Android.UserData.MacAddress;
			if (!string.IsNullOrEmpty(id)) {
				return id;
			}
			id = PlayerPrefs.GetString(DeviceIdKey, string.Empty);
			return id;
		}
		set {
			// Saved immediately so that the fallback id survives a restart.
			PlayerPrefs.SetString(DeviceIdKey, value);
			PlayerPrefs.Save();
		}
	}
	
	public static string DeviceModel {
		get {
			return Cross.Android.UserData.DeviceModel;
		}
	}

	public static string CountryCode {
		get {
			return Cross.Android.UserData.CountryCode;
		}
	}

	public static string CountryCodeSim {
		get {
			return Cross.Android.UserData.CountryCodeSim;
		}
	}

	public static string CountryCodeSimOrLanguage {
		get {
			return Cross.Android.UserData.CountryCodeSimOrLanguage;
		}
	}

	public static int VersionCode {
		get {
			return Cross.Android.UserData.VersionCode;
		}
	}

	public static string VersionName {
		get {
			return Cross.Android.UserData.VersionName;
		}
	}
}
