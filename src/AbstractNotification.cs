/*
 * Holds back the inherited popup Update: with a nonzero timer duration it runs only after more
 * than that many seconds have passed since the first timed frame, and otherwise it runs every
 * frame.
 */
using UnityEngine;

public class AbstractNotification : AbstractPopup
{
	
	protected ApplicationConfig.NOTIFICATION mType;
	
	protected bool TimerActived = false;
	protected int TimerDuration = 0;
	
	float TimeElapsed = 0;
	float StartTime;
	
	protected void setTimerDuration (int Timed)
	{
		TimerDuration = Timed;
	}
	
	protected override void Update()
	{
		if (TimerDuration != 0)
		{
			if (!TimerActived)
			{
				StartTime = Time.time;
				TimerActived = true;
			}
			else
			{
				TimeElapsed = Time.time - StartTime;
			}
			
			if ((TimeElapsed) > TimerDuration)
			{
				base.Update();
			}
		}
		else 
		{
			base.Update();
		}
	}
	
}
