using UnityEngine;

[ExecuteInEditMode]
public class BallBounce : MonoBehaviour
{
	public float radius = 1.0f;		// collider radius
	public float spring = 10.0f;	// spring effect
	public float ground = 0.0f;		// ground height
	public float py = 1.0f;
	public float vel = 0.0f;
	public float mass = 1.0f;		// weight
	public float timescale = 1.0f;	// speed of spring
	private MegaStretch mod;
	private MegaModifyObject modobj;

	/// <summary>
	/// Velocity is updated before position, and the new velocity moves the ball. A spring pushes up
	/// only below ground, in proportion to depth divided by mass.
	/// </summary>
	void FixedUpdate()
	{
		float deltatime = Time.fixedDeltaTime * timescale;
		float acc = -9.81f;
		if(py < ground)
		{
			acc += spring * (ground - py) / mass;	// use mass for spring strength
		}

		vel += acc * deltatime;
		py += vel * deltatime;
	}

	void Update()
	{
		// The components are looked up lazily, which also covers edit mode under
		// ExecuteInEditMode.
		if(!mod)
		{
			mod = GetComponent<MegaStretch>();
			modobj = GetComponent<MegaModifyObject>();
		}

		if(mod)
		{
			Vector3 pos = transform.position;
			// diff is the depth below ground, always 0 or less. With radius 1, being 0.5 under
			// ground gives a stretch amount of -0.5. ny keeps the drawn position at or above
			// ground.
			float diff = py - ground;
			if(diff>0)
				diff = 0;
			float ny = py;
			if(ny < ground)
				ny = ground;

			// Stop going round here when not needed
			if(mod.amount == 0 && diff == 0)
				modobj.enabled = false;
			else
				modobj.enabled = true;

			mod.amount = diff / radius;

			pos.y = ny;
			transform.position = pos;
		}
	}
}
