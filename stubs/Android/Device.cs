// Stand-in for the Android device: what it says of itself, its notification schedule and the
// store that sells the game's items. Each keeps what it is given, so a run can read it back.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;

namespace Cross.Android {

	public static class UserData {

		public static string DeviceId { get; set; }
		public static string MacAddress { get; set; }
		public static string DeviceModel { get; set; }
		public static string AdvertisingId { get; set; }
		public static string CountryCode { get; set; }
		public static string CountryCodeSim { get; set; }
		public static string CountryCodeSimOrLanguage { get; set; }
		public static int VersionCode { get; set; }
		public static string VersionName { get; set; }

		static UserData(){
			Reset();
		}

		// Region, model and MAC address are this machine's where it has them.
		internal static void Reset(){
			string culture = CultureInfo.CurrentCulture.Name;
			string region = culture.Length == 5 ? culture.Substring(3) : "US";
			const string model = "/sys/class/dmi/id/product_name";
			DeviceId = null;
			MacAddress = NetworkInterface.GetAllNetworkInterfaces().Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
				.Select(n => n.GetPhysicalAddress().ToString()).FirstOrDefault(a => a.Length > 0);
			DeviceModel = File.Exists(model) ? File.ReadAllText(model).Trim() : Environment.MachineName;
			AdvertisingId = Guid.NewGuid().ToString();
			CountryCode = CountryCodeSim = CountryCodeSimOrLanguage = region;
			VersionCode = 0;
			VersionName = string.Empty;
		}
	}

	public class Notification {

		public static Dictionary<int, Parameter> pending = new Dictionary<int, Parameter>();

		public class Parameter {

			public int id;
			public string ticker;
			public string title;
			public string text;
			public long when;
			public long time;

			public Parameter(int id, string ticker, string title, string text, long when){
				this.id = id;
				this.ticker = ticker;
				this.title = title;
				this.text = text;
				this.when = when;
			}
		}

		public static void SetNotificationSchedule(int id, string ticker, string title, string text, long when){
			SetNotificationSchedule(id, ticker, title, text, when, 0);
		}

		public static void SetNotificationSchedule(int id, string ticker, string title, string text, long when, long time){
			pending[id] = new Parameter(id, ticker, title, text, when){ time = time };
		}

		public static void CancelNotificationAll(){
			pending.Clear();
		}

		public static void CancelNotificationSchedule(int id){
			pending.Remove(id);
		}
	}

	// Answers unpaid: no purchase is made unless a test's own call makes it pay.
	public static class BillingStore {

		internal static string paidPrice;

		public class Order {

			public string orderId;
			public string packageName;
			public string productId;
			public long purchaseTime;
			public string purchaseToken;
			public string price;
		}

		public static void PayForTest(string price){
			paidPrice = price;
		}

		public static Order Purchase(string productId){
			if(paidPrice == null){
				return null;
			}
			return new Order{
				orderId = Guid.NewGuid().ToString(),
				packageName = "stand.in.store",
				productId = productId,
				purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
				purchaseToken = Guid.NewGuid().ToString("N"),
				price = paidPrice,
			};
		}
	}
}
