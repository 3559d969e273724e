using UnityEngine;

public class BuyButton : MonoBehaviour {

	// The numbers are the present categories the server sends.
	public enum Category {
		ContinueTicket,
		LifeUp,
		StarBubble,
		LifeLimitPlus,
		BombBubble,
		AllColorBubble,
		SameColorBubble,
		Diamond_1,
		StageUnlock,
		DifficultStageUnlock,
		WednesdayEventStageUnlock,
	}
}
