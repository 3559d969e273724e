/*
 * Buys billingProductId for a store button. OnClickExecute asks BillingStore for an order, and
 * when one comes back it posts the order's fields with the user id, device id, country and app
 * version to InsertUserPurchase. Subclasses supply Success, Failure and Finally, and Finally runs
 * after either of the other two. The static userId is 0 until Initialize is called, and that value
 * goes into every report.
 */
using UnityEngine;

namespace Cross.Android {
  /// <summary>
  /// A shop button: buys billingProductId from the device's store and reports the purchase to
  /// the game server; Success runs once the server has taken the report.
  /// </summary>
  public abstract class BillingController : MonoBehaviour {
    public BillingProductId billingProductId;

    static int userId;

    public static void Initialize(int userId) {
      BillingController.userId = userId;
    }

    protected virtual void OnClickExecute() {
      BillingStore.Order order = BillingStore.Purchase(billingProductId.ToString());
      // A null order means no purchase was made. Failure and Finally then receive null instead of
      // an operation, so overrides must accept null.
      if (order == null) {
        Failure(null);
        Finally(null);
        return;
      }

      JsonOperation operation = new JsonOperation(ObveZa.MonoBehaviour.WWW.Json.URL.InsertUserPurchase,
        BillingPost.UserId, userId.ToString(),
        BillingPost.DeviceId, Global.deviceId,
        BillingPost.CountryCode, Global.country,
        BillingPost.Price, order.price,
        BillingPost.OrderId, order.orderId,
        BillingPost.PackageName, order.packageName,
        BillingPost.ProductId, order.productId,
        BillingPost.PurchaseTime, order.purchaseTime.ToString(),
        BillingPost.PurchaseToken, order.purchaseToken,
        BillingPost.AppVer, ObveZa.MonoBehaviour.WWW.Json.Post.AppVer);
      operation.success.Add(() => { Success(operation); Finally(operation); });
      operation.failure.Add(() => { Failure(operation); Finally(operation); });
      operation.Start();
    }

    public abstract void Success(JsonOperation jo);

    public abstract void Failure(JsonOperation jo);

    public abstract void Finally(JsonOperation jo);
  }
}
