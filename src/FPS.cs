using UnityEngine;

public class FPS : MonoBehaviour
{
	private		double	lastInterval;
	private		int		frames		= 0;

	public	float	updateInterval	= 0.5F;

	private	float	fps		= 0.0F;

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start ()
	{
		// Real time is used so that changes to Time.timeScale do not distort the rate.
		lastInterval = Time.realtimeSinceStartup;
		frames = 0;
	}

	/// <summary>
	/// Raises the GU I event.
	/// </summary>
	void OnGUI ()
	{
		GUILayout.Label (" " + fps.ToString ("f2"));
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update ()
	{
		++frames;
		float timeNow = Time.realtimeSinceStartup;
		// Averages over at least updateInterval seconds of unscaled time; for example, 30 frames
		// in 0.5 s shows 60.00.
		if (timeNow > lastInterval + updateInterval)
		{
			fps			= (float)(frames / (timeNow - lastInterval));
			frames		= 0;
			lastInterval = timeNow;
		}
	}

}
