/*
 * Fades its Image in over 0.5 seconds, holds it, fades it out over 0.5 seconds and then destroys
 * its own GameObject. StateManager runs each phase as a state and is updated every frame.
 */
using UnityEngine;
using UnityEngine.UI;

/// Class that manages the guide BG that displays when the skip mode changes
public class BelbevioSkipGuide : MonoBehaviour
{
	StateManager stateManager;
	Image image;
	float timer;

	void Start ()
	{
		image = GetComponent<Image>();
		image.color = new Color(1f, 1f, 1f, 0f);

		stateManager = new StateManager();
		stateManager.Goto(StateFadeIn);
	}
	
	void Update ()
	{
		stateManager.Update();
	}

	///	Called when GameObject is destroyed
	void OnDestroy()
	{
		image = null;
		Debug.Log("DESTROY_BELBEVIO_SKIP_GUIDE");
	}

	//	Fade-in state
	void StateFadeIn(bool first)
	{
		if (first)
		{
			timer = 0.0f;
		}

		timer += Time.deltaTime;

		Color c = image.color;
		// Alpha rises linearly, so at a timer of 0.25 it is 0.5.
		c.a = Mathf.Min(timer / 0.5f, 1.0f);
		image.color = c;

		if (timer >= 0.5f)
		{
			stateManager.Goto(StateIdle);
		}
	}

	//	Idling state
	void StateIdle(bool first)
	{
		// The timer is not reset on entry, so the hold ends at 1.2 seconds in total, about 0.7
		// seconds after the fade-in.
		timer += Time.deltaTime;

		if (timer >= 1.2f)
		{
			stateManager.Goto(StateFadeOut);
		}

	}

	//	Fadeout
	void StateFadeOut(bool first)
	{
		if (first)
		{
			timer = 0.0f;
		}

		timer += Time.deltaTime;

		Color c = image.color;
		c.a = 1.0f - Mathf.Min(timer / 0.5f, 1.0f);
		image.color = c;

		if (timer >= 0.5f)
		{
			stateManager = null;
			image = null;
			Destroy(gameObject);
		}
	}
}
