using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The stage's bubbles: the grid, the aim ray and the next two shots, built from bubbleOriginal
/// when it starts. The stage sets each bubble's colour.
/// </summary>
public class BubbleManager : MonoBehaviour {

	public List<CallMethod> initTutorialCallMethodList;
	public List<CallMethod> collectFinishCallMethodList;

	public Bubble bubbleOriginal;
	public int rayBubbleTotal;
	public int bubbleTotalX;
	public int bubbleTotalY;

	[HideInInspector]public Bubble[] rayBubbles;
	[HideInInspector]public Bubble nextBubble;
	[HideInInspector]public Bubble nextNextBubble;
	public Bubble[,] bubbles;
	[HideInInspector]public bool swapFlag;

	void Start(){

		rayBubbles = new Bubble[rayBubbleTotal];
		for(int i = 0; i < rayBubbleTotal; i++){
			rayBubbles[i] = CreateBubble();
		}
		nextBubble = CreateBubble();
		nextNextBubble = CreateBubble();

		bubbles = new Bubble[bubbleTotalY, bubbleTotalX];
		for(int y = 0; y < bubbleTotalY; y++){
			for(int x = 0; x < bubbleTotalX; x++){
				bubbles[y, x] = CreateBubble();
			}
		}
	}

	Bubble CreateBubble(){

		Bubble bubble = Instantiate(bubbleOriginal) as Bubble;
		bubble.transform.parent = transform;
		return bubble;
	}

	// A shot is ready to be fired.
	public void InitTutorial(){

		foreach(CallMethod callMethod in initTutorialCallMethodList){
			callMethod.Send();
		}
	}

	// A collect of bubbles has ended.
	public void CollectFinish(){

		foreach(CallMethod callMethod in collectFinishCallMethodList){
			callMethod.Send();
		}
	}

	public void Swap(){

		Bubble bubble = nextBubble;
		nextBubble = nextNextBubble;
		nextNextBubble = bubble;
		swapFlag = true;
	}
}
