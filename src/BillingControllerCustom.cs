/*
 * Grants purchased items after an Android billing success: the product id picks how many diamonds,
 * continue tickets or chance points to add to the shared save data, which is then saved. Before a
 * purchase starts, billing is initialized with the saved user id.
 */
using UnityEngine;

public class BillingControllerCustom : Cross.Android.BillingController
{
	public override void Success (Cross.JsonOperation jo)
	{
		// Each product adds a fixed amount, e.g. diamond4 adds 30, and lifepoint adds chanceMax to
		// the current chance points. A product not listed here changes nothing, but the data is
		// still saved.
		switch (this.billingProductId) {
		case Cross.Android.BillingProductId.diamond1:
			SaveData.instance.data.diamondPoint++;
			break;
			
		case Cross.Android.BillingProductId.diamond2:
			SaveData.instance.data.diamondPoint += 6;
			break;
			
		case Cross.Android.BillingProductId.diamond3:
			SaveData.instance.data.diamondPoint += 12;
			break;
			
		case Cross.Android.BillingProductId.diamond4:
			SaveData.instance.data.diamondPoint += 30;
			break;
			
		case Cross.Android.BillingProductId.diamond5:
			SaveData.instance.data.diamondPoint += 60;
			break;
			
		case Cross.Android.BillingProductId.diamond6:
			SaveData.instance.data.diamondPoint += 90;
			break;
			
		case Cross.Android.BillingProductId.continueticket:
			SaveData.instance.data.continuePoint++;
			break;
			
		case Cross.Android.BillingProductId.lifepoint:
			SaveData.instance.data.chancePoint += SaveData.instance.data.chanceMax;
			break;
		}
		
		SaveData.instance.Save();
	}
	
	/// <summary>
	/// Public entry point for the protected override below.
	/// </summary>
	public void OnClickExecuteOnCode ()
	{
		this.OnClickExecute();
	}

	public override void Failure (Cross.JsonOperation jo)
	{
	}

	public override void Finally (Cross.JsonOperation jo)
	{
	}

	protected override void OnClickExecute ()
	{
		Cross.Android.BillingController.Initialize(SaveData.instance.data.user_id);
		base.OnClickExecute();
	}
}
