using UnityEngine;

/// <summary>
/// One reward row of the event screen.
/// </summary>
public class RewardIndex : MonoBehaviour
{
	public int id;

	public int presentType;

	public int elementVolume;

	public UILabel getCountLabel;

	public UILabel getRankLabel;

	public UILabel itemNameLabel;

	public UISprite icon;
}
