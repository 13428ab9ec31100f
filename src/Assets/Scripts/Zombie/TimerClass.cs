/*
 * Holds a set of numbered timers that count calls rather than seconds. Timer_start arms a timer
 * with a target count, TimerStep adds one to every running timer, and isTimeEnd reports when a
 * timer's count equals its target. The first isTimeEnd that sees a one-shot timer finish disarms
 * it. A looping timer that has reached its target goes back to 0 on the next TimerStep.
 */
using UnityEngine;

public class TimerClass
{
	private int [] now_timers = new int[count_timers0];
	public int [] timers = new int[count_timers0];
	public bool  [] isloop = new bool[count_timers0];
	private bool [] timer_start = new bool[count_timers0];
	/// <summary>
	/// The constructor stores the latest count here and reallocates all four arrays to that length.
	/// </summary>
	public static int count_timers0;

	
	public TimerClass(int count_timers)
	  {
		count_timers0 = count_timers;
		now_timers = new int[count_timers];
		timers = new int[count_timers];
		isloop = new bool[count_timers];
		timer_start = new bool[count_timers];
	  }

	public void Timer_start(int numTimer, int Time)
	  {
		Timer_start(numTimer, Time, false);
	  }

	/// <summary>
	/// Restarting an index resets its count to 0, even while it is running.
	/// </summary>
	public void Timer_start(int numTimer, int Time, bool isLoop)
	  {
		timer_start[numTimer] = true;
		now_timers[numTimer] = 0;
		timers[numTimer] = Time;
		isloop[numTimer] = isLoop;
	  }

	public void Timer_stop(int numTimer)
	  {
		timer_start[numTimer] = false;
	  }

	/// <summary>
	/// One-shot counts stop at the target, so isTimeEnd sees equality until it is called; e.g. Time
	/// 3 reaches 3 after three steps.
	/// </summary>
	public void TimerStep()
	  {
		for (int i = 0; i < timers.Length; i++)
			if (timer_start[i])
			  {
				if (now_timers[i] < timers[i])
				  {
					now_timers[i]++;
				  }
				else
					if (isloop[i])
					  {
						now_timers[i] = 0;
					  }
			  }
	  }


	/// <summary>
	/// Looping timers equal their target for only one step per cycle, so a check made after that
	/// step misses the cycle.
	/// </summary>
	public bool isTimeEnd(int numTime)
	  {
		if ((now_timers[numTime] == timers[numTime]) && (timer_start[numTime]))
		  {
			if (!isloop[numTime])
			  {
				timer_start[numTime] = false;
			  }
			return true;
		  }
		return false;
	  }
}
