/*
 * Auto-scrolls a ScrollRect's content starting two seconds after each enable. It pauses while the
 * content moves faster than dragDetectionRange and resumes once delayAfterDrag has passed since
 * that motion.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class Credits : MonoBehaviour {
	
	public float scrollSpeed=1f;
	public Vector2 scrollDirection=Vector2.down;
	public float delayAfterDrag=1.5f;
	public float dragDetectionRange=10;
	
	private float lastDragTime;
	private Vector3 startPosition;
	private bool move;
	
	private ScrollRect scrollRect;
	
	void Awake(){
		scrollRect=GetComponent<ScrollRect>();
		
		// Setting this two delays in the past lets auto-scroll run as soon as the two-second wait
		// ends.
		lastDragTime=delayAfterDrag*-2;
		
		startPosition=scrollRect.content.localPosition;
	}
	
	void OnEnable(){
		scrollRect.content.localPosition=startPosition;
		move=false;
		StartCoroutine(Delay());
	}
	
	IEnumerator Delay(){
		yield return new WaitForSeconds(2f);
		move=true;
	}
	
	void Update(){
		if(!move)
			return;
		
		if(scrollRect.velocity.magnitude>dragDetectionRange){
			lastDragTime=Time.time;
		}
		
		if(Time.time-lastDragTime>delayAfterDrag){
			Vector2 dir=scrollDirection.normalized;
			
			Vector2 normPos=scrollRect.normalizedPosition;
			
			// The step is per frame, not per second: speed 1 on content 2000 units tall moving
			// down lowers normalized y by 0.0005 each frame, and the result is then clamped to
			// 0..1.
			normPos+=new Vector2((scrollSpeed/scrollRect.content.rect.width)*dir.x,
			                     (scrollSpeed/scrollRect.content.rect.height)*dir.y);
			
			normPos.x=Mathf.Clamp01(normPos.x);
			normPos.y=Mathf.Clamp01(normPos.y);
			
			scrollRect.normalizedPosition=normPos;
		}
	}
}
