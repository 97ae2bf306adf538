/*
 * Keeps one static instance that switches the application's target frame rate between a
 * configurable low rate and 60. Callers pair RequestHighFrameRate with RequestLowFrameRate, and a
 * counter keeps 60 until every request is released. SetLowFrameRate drops the rate at once and
 * resets the counter.
 */
using UnityEngine;

public class FrameRateManager : MonoBehaviour {

	public static FrameRateManager instance;
	
	public int highRateRequests;

	public int lowFrameRate = 30;

	void Awake(){
		instance = this;
		Application.targetFrameRate = lowFrameRate;
	}

	void OnDestroy(){
		instance = null;
	}

	public void SetLowFrameRate(){
		Application.targetFrameRate = lowFrameRate;
		highRateRequests = 0;
	}
	
	public void SetHighFrameRate(){
		Application.targetFrameRate = 60;
	}
	
	public void RequestHighFrameRate(){
		highRateRequests += 1;
		Application.targetFrameRate = 60;
	}
	
	public void RequestLowFrameRate(){
		if (highRateRequests > 0)
			highRateRequests -= 1;
		
		if (highRateRequests < 1)
			SetLowFrameRate ();
	}
}
