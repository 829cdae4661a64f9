/*
 * Slides a button between two sets of margins, one step per frame, placing it with
 * StyleSheet.GetButtonPosWithMargin. Start puts the button at the start margins and works out the
 * step sizes. askTransition arms a slide in or out, and Update runs the armed slide every frame
 * until it ends. A slide in moves a private copy of the left margin, while a slide out moves the
 * StyleSheet's own margin_left. The four Get/Set methods copy margins between the StyleSheet and
 * the start or end fields.
 */
using UnityEngine;

[ExecuteInEditMode]
public class StyleSheetMover : MonoBehaviour
{
	public enum displayType
	{
		normal
	}

	[System.Serializable]
	public class margin
	{
		public float left;
		public float right;
		public float bot;
		public float top;
	}


	public displayType display;
	public margin startPosition;
	public margin endPosition;
	public float timeToMove;
	public float delayBeforeMoving = 0f;

	private margin currentPosition = new margin();
	private margin speed = new margin();
	private bool ready = false;
	private int timeWaited;
	private bool transitionIN = false;
	private bool transitionOUT = false;
	private bool inPlace = false;
	private StyleSheet buttonSS;

	// Use this for initialization
	void Start ()
	{
		buttonSS = GetComponent<StyleSheet> ();
		// Margins are held as hundreds and divided by 100 before each placement.
		transform.position = StyleSheet.GetButtonPosWithMargin (buttonSS.CameraSheet, buttonSS.display, 0, startPosition.left / 100f, startPosition.right / 100f, startPosition.bot / 100f, startPosition.top / 100f);
		// timeToMove counts frames. For example, a start of 0, an end of 50 and a timeToMove of 25
		// give -2. The sign is later dropped by Mathf.Abs, so left moves 2 per frame and arrives
		// in 25 frames.
		speed.left = (startPosition.left - endPosition.left) / timeToMove;
		speed.right = (startPosition.right - endPosition.right) / timeToMove;
		speed.bot = (startPosition.bot - endPosition.bot) / timeToMove;
		speed.top = (startPosition.top - endPosition.top) / timeToMove;
		
		currentPosition = new margin { left = startPosition.left, right = startPosition.right, bot = startPosition.bot, top = startPosition.top };
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (this.transitionIN)
		{
			MoveButtonIn ();
		}
		else if (this.transitionOUT)
		{
			MoveButtonOut (); 
		}
	}

	/// <summary>
	/// The first call slides in; once inPlace is set, the next call slides out.
	/// </summary>
	public void askTransition()
	{
		if (!inPlace)
			transitionIN = true;
		else
			transitionOUT = true;
	}

	/// <summary>
	/// Each call adds one to the count. ready becomes true once the count reaches
	/// delayBeforeMoving, so a delay of 0 is met on the first call.
	/// </summary>
	void WaitDelay ()
	{
		timeWaited ++;
		if (timeWaited >= delayBeforeMoving)
			ready = true;
	}

	void MoveButtonIn ()
	{
		bool moving = false;

		switch (display)
		{
		case displayType.normal:
			// Only the left margin decides whether to keep stepping. Within 0.1 of the end, the
			// button is no longer moved; the last step stops on the end.
			if (Mathf.Abs (currentPosition.left - endPosition.left) > 0.1f)
			{
				currentPosition.left = Mathf.MoveTowards (currentPosition.left, endPosition.left, Mathf.Abs (speed.left));
				moving = true;
			}
			break;
		}

		if (moving)
		{
			// Only left changes; right, bot and top keep their start values.
			transform.position = StyleSheet.GetButtonPosWithMargin (buttonSS.CameraSheet, buttonSS.display, 0, currentPosition.left / 100f, currentPosition.right / 100f, currentPosition.bot / 100f, currentPosition.top / 100f);
		}
		else
		{
			transitionIN = false;
			inPlace = true;
		}
	}
	
	/// <summary>
	/// Steps the StyleSheet's margin_left back toward the start at the same per-frame speed as the
	/// slide in.
	/// </summary>
	void MoveButtonOut ()
	{
		switch (display)
		{
		case displayType.normal:
			if (Mathf.Abs (buttonSS.margin_left - startPosition.left) > 0.1f)
			{
				buttonSS.margin_left = Mathf.MoveTowards (buttonSS.margin_left, startPosition.left, Mathf.Abs (speed.left));
			}
			else
			{
				// Back at the start: the next askTransition slides in again.
				currentPosition.left = startPosition.left;
				transitionOUT = inPlace = false;
			}
			break;
		}
	}

	/// <summary>
	/// Writes the start margins into the StyleSheet; SetValueStartPos copies them the other way.
	/// </summary>
	public void GetValueStartPos ()
	{
		StyleSheet styleSheet = gameObject.GetComponent<StyleSheet> ();
		styleSheet.margin_left = startPosition.left;
		styleSheet.margin_right = startPosition.right;
		styleSheet.margin_bottom = startPosition.bot;
		styleSheet.margin_top = startPosition.top;
	}

	public void SetValueStartPos ()
	{
		StyleSheet styleSheet = gameObject.GetComponent<StyleSheet> ();
		startPosition.left = styleSheet.margin_left;
		startPosition.right = styleSheet.margin_right;
		startPosition.bot = styleSheet.margin_bottom;
		startPosition.top = styleSheet.margin_top;
	}

	public void GetValueEndPos ()
	{
		StyleSheet styleSheet = gameObject.GetComponent<StyleSheet> ();
		styleSheet.margin_left = endPosition.left;
		styleSheet.margin_right = endPosition.right;
		styleSheet.margin_bottom = endPosition.bot;
		styleSheet.margin_top = endPosition.top;
	}
	
	public void SetValueEndPos ()
	{
		StyleSheet styleSheet = gameObject.GetComponent<StyleSheet> ();
		endPosition.left = styleSheet.margin_left;
		endPosition.right = styleSheet.margin_right;
		endPosition.bot = styleSheet.margin_bottom;
		endPosition.top = styleSheet.margin_top;
	}
}
