/*
 * Makes a UI element draggable and pauses game time while it is held or tapped. A drag moves the
 * element under the pointer, keeping the offset where it was grabbed, and sends "y" to the
 * PlayMaker state machines on the scale and rotate objects. Ending the drag restores time and
 * sends "n" to those and to the action object. A click that doesn't follow a drag runs the same
 * pause for three real-time seconds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class dragIMG : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler
{
        public GameObject  scaleOBJ;
	public GameObject  rotateOBJ;
	public GameObject  actionOBJ;
	private int countFingersDown;
	private int currentFirstFinger = -1;    
	private int currentSecondFinger = -1;   
	private bool pinching;
	private float previousDistance;          // last frame's distance between fingers
	private Vector2 positionFirst = Vector2.zero;
	private Vector2 positionSecond = Vector2.zero;
        private float delta ;

	void Awake () {
		// Pointer positions are projected onto the plane of the element's own RectTransform.
		m_DraggingPlane = GetComponent <RectTransform> ();
	}
	private bool dragging = false;
	private RectTransform m_DraggingPlane;
	Vector3 oldAngles;
	Vector3 grabOffset;
	Vector3 grabPoint;
	private Coroutine clickRoutine;
	public void OnBeginDrag (PointerEventData data) {
		dragging = true;
		if (RectTransformUtility.ScreenPointToWorldPointInRectangle (m_DraggingPlane, data.position, data.pressEventCamera, out grabPoint)) {
			// The offset keeps the grabbed point under the pointer instead of snapping the pivot
			// to it; if projection fails, the previous offset stays.
			grabOffset = grabPoint - transform.position;
		}
		startClick(  );
	}
	public void OnEndDrag (PointerEventData data) {
		stopClick (  );
	}
	public void startClick (  ) {
		// Scaled time stops here, which is why pauseAfterTap waits with WaitForSecondsRealtime.
		Time.timeScale = 0; 
		if (scaleOBJ) {
			PlayMakerFSM fsm = scaleOBJ.GetComponent<PlayMakerFSM> ();
			fsm.SendEvent ("y");
		}
		if (rotateOBJ) {
			PlayMakerFSM fsm = rotateOBJ.GetComponent<PlayMakerFSM> ();
			fsm.SendEvent ("y");
		}


	}
	public void stopClick (  ) {
		Time.timeScale = 1.0f;
		if (actionOBJ) {
			PlayMakerFSM fsm = actionOBJ.GetComponent<PlayMakerFSM> ();
			fsm.SendEvent ("n");
		}
		if (scaleOBJ) {
			PlayMakerFSM fsm = scaleOBJ.GetComponent<PlayMakerFSM> ();
			fsm.SendEvent ("n");
		}
		if (rotateOBJ) {
			PlayMakerFSM fsm = rotateOBJ.GetComponent<PlayMakerFSM> ();
			fsm.SendEvent ("n");
		}
	}
	public void OnDrag (PointerEventData data) {

		dragging = true;
		Vector3 globalMousePos;
		oldAngles = transform.rotation.eulerAngles;
		if (RectTransformUtility.ScreenPointToWorldPointInRectangle (m_DraggingPlane, data.position, data.pressEventCamera, out globalMousePos)) {

			transform.position = globalMousePos - grabOffset;
			transform.rotation = m_DraggingPlane.rotation;

		}
	}

	public void OnPointerClick (PointerEventData data) {
		// The flag swallows the click that ends a drag, so only a plain tap starts the timed
		// pause.
		if (dragging) {
			dragging = false;
		} else {
			// Restarting the routine lets each tap begin a fresh three-second window, so an
			// earlier tap cannot resume time early.
			if (clickRoutine != null) {
				StopCoroutine( clickRoutine );
			}
			clickRoutine = StartCoroutine( pauseAfterTap (  ) );
			if (GetComponent<PlayMakerFSM>()) {
				GetComponent<PlayMakerFSM>().SendEvent("y");
			}
			Debug.Log ("clicked");
		}
	}

	void Update () {
	}

	IEnumerator pauseAfterTap (  ) {
		startClick (  );
		yield return new WaitForSecondsRealtime( 3 );
		stopClick (  ); 
	}
		


	/// <summary>
	/// Positive delta means the two points moved apart, for example 100 then 120 gives 20.
	/// </summary>
	void FigureDelta()
	{
		// get the distance between them THIS frame
		float newDistance = Vector2.Distance(positionFirst, positionSecond);
		// set delta to be the difference between THIS distance and LAST frame's distance 


		delta = newDistance - previousDistance;
		// store this distance to be compared to next time
		previousDistance = newDistance;
	}
}
