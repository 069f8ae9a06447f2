using UnityEngine;

public class framespersecondCS : MonoBehaviour 
{
    float accum   = 0; // FPS accumulated over the interval
    int   frames  = 0; // Frames drawn over the interval
    float timeleft; // Left time for current interval
	float FPS;
	float updateInterval = 0.5f;

	void Start()
	{
		timeleft = updateInterval;  
	}
	
	/// <summary>
	/// Every 0.5 s this logs the mean of per-frame timeScale/deltaTime. Frames of 0.02 s at
	/// timeScale 1 log 50.
	/// </summary>
	void Update()
	{
		timeleft -= Time.deltaTime;
		accum += Time.timeScale/Time.deltaTime;
		++frames;

		// Interval ended - log FPS and start new interval
		if( timeleft <= 0.0 )
		{
			FPS = accum/frames;
			
			timeleft = updateInterval;
			accum = 0;
			frames = 0;
        NGUIDebug.Log (System.Convert.ToString(FPS)); //to see it use the fake console
		}
	}

}
