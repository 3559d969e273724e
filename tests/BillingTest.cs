/*
 * Checks the purchase flow of the billing controller. A Shop subclass records the order of its
 * callbacks and whether each got a null operation. An unpaid purchase fails at once, posts nothing
 * and saves nothing. A paid purchase posts an insertUserPurchase report straight away. Diamonds
 * are granted and saved only after the server answers that report.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cross.Android;
using UnityEngine;
using Xunit;

public class BillingTest : GameTest {

	/// <summary>
	/// Each override logs its name, and whether the operation is null, before it calls the base
	/// method. The calls list starts as an empty list because AddComponent fills null public List
	/// fields of a MonoBehaviour.
	/// </summary>
	class Shop : BillingControllerCustom {
		public List<string> calls;
		public override void Success(Cross.JsonOperation jo){ calls.Add("Success"); base.Success(jo); }
		public override void Failure(Cross.JsonOperation jo){ calls.Add("Failure " + (jo == null)); base.Failure(jo); }
		public override void Finally(Cross.JsonOperation jo){ calls.Add("Finally " + (jo == null)); base.Finally(jo); }
	}

	/// <summary>
	/// A new GameObject per call gives every purchase its own Shop and its own call log.
	/// </summary>
	static Shop Buy(BillingProductId product){
		Shop shop = new GameObject("Shop").AddComponent<Shop>();
		shop.billingProductId = product;
		shop.OnClickExecuteOnCode();
		return shop;
	}

	[Fact]
	public void UnpaidGrantsAndPostsNothing(){
		SaveData.instance.data.user_id = 42;
		Shop shop = Buy(BillingProductId.diamond2);
		Frames(2);
		Assert.Equal(new[] { "Failure True", "Finally True" }, shop.calls);
		Assert.Empty(server.Requests);
		Assert.Equal(0, SaveData.instance.data.diamondPoint);
		Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "SaveData.json")));
	}

	[Fact]
	public void PaidIsGrantedOnlyOnceTheServerTakesTheReport(){
		SaveData.instance.data.user_id = 42;
		// The price given here is the one expected in the report's price field below.
		BillingStore.PayForTest("$1.99");
		Shop shop = Buy(BillingProductId.diamond2);
		// The report is already recorded before any frame runs, since the stub WWW posts from its
		// constructor.
		GameServer.Request report = Assert.Single(Requests("insertUserPurchase"));
		Assert.Equal("/bubbleshooter3web/rest/history/insertUserPurchase", report.path);
		// The form values are joined in the order of the key array, so a missing key throws.
		Assert.Equal("42 device-1 US $1.99 stand.in.store diamond2 2", string.Join(" ", new[] { "userId", "deviceId", "countryCode", "price", "packageName", "productId", "appVer" }.Select(k => report.form[k])));
		Assert.True(long.Parse(report.form["purchaseTime"]) > 0);
		Assert.NotEmpty(report.form["orderId"]);
		Assert.NotEmpty(report.form["purchaseToken"]);
		// No reply is registered yet, so the report fails: Failure then Finally, both with a real
		// operation, and still no diamonds.
		Frames(1);
		Assert.Equal(new[] { "Failure False", "Finally False" }, shop.calls);
		Assert.Equal(0, SaveData.instance.data.diamondPoint);

		Reply("insertUserPurchase", "{}");
		shop = Buy(BillingProductId.diamond2);
		Assert.Equal(0, SaveData.instance.data.diamondPoint);
		Frames(1);
		Assert.Equal(new[] { "Success", "Finally False" }, shop.calls);
		// Once the server answers "{}", the diamond2 purchase adds 6 diamonds, but only after a
		// frame.
		Assert.Equal(6, Saved().data.diamondPoint);

		// With chancePoint 2 and chanceMax 7, the lifepoint purchase must save 9, and diamonds
		// stay at 6.
		SaveData.instance.data.chancePoint = 2;
		SaveData.instance.data.chanceMax = 7;
		Buy(BillingProductId.lifepoint);
		Frames(1);
		Assert.Equal(9, Saved().data.chancePoint);
		Assert.Equal(6, SaveData.instance.data.diamondPoint);
	}
}
