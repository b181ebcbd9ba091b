/*
 * Drives a timed laser flash. Update cycles through Wait, ColorIn and ColorOut, turning the two
 * laser objects on for one cycle and blending the material from colorFrom to colorTo and back. A
 * cycle starts only after timeNextWait seconds of waiting, while SetInput has been given true and
 * SetLaser has enabled at least one laser. Awake saves the material's color and OnDestroy puts it
 * back, because the code writes to the referenced Material directly.
 */
using UnityEngine;

public class Comanche_Laser : MonoBehaviour
{
	private enum Phase
	{
		Wait,
		ColorIn,
		ColorOut
	}

	[SerializeField]
	private Material	mat;
	[SerializeField]
	private Color		colorFrom		= Color.white;
	[SerializeField]
	private Color		colorTo			= Color.black;
	[SerializeField]
	private AnimationCurve colorCurve	= AnimationCurve.Linear(0f, 0f, 1f, 1f);
	[SerializeField]
	private float		timeColorMove	= 1f;
	[SerializeField]
	private float		timeNextWait	= 1f;
	private Color		colorInit		= Color.white;

	[SerializeField]
	private GameObject	laserIn;
	[SerializeField]
	private GameObject	laserOut;

	private Phase phase;
	/// <summary>
	/// Seconds spent in the current phase; in Wait it keeps running from the end of the last
	/// ColorOut, so timeNextWait is measured from there.
	/// </summary>
	private float timer;
	private float offset;
	private bool isEnableIn;
	private bool isEnableOut;
	private bool isInput;

	void Awake()
	{
		colorInit = this.mat.color;

		laserIn.SetActive( false );
		laserOut.SetActive( false );
		this.phase = Phase.Wait;
		mat.color = colorFrom;
	}
	void OnDestroy()
	{
		mat.color = colorInit;
	}

	void Update()
	{
		this.timer += Time.deltaTime;

		if( phase == Phase.Wait )
		{
			if( timer >= timeNextWait && isInput && (isEnableIn || isEnableOut) )
			{
				phase = Phase.ColorIn;
				mat.color = colorFrom;
				laserIn.SetActive( isEnableIn );
				laserOut.SetActive( isEnableOut );
				this.timer = 0f;
				SoundManager.CallSE("COMANCHE_RESER_01");
			}
		}
		else if( timer >= timeColorMove )
		{
			// Each color phase lasts timeColorMove seconds. ColorIn hands over to ColorOut, and
			// ColorOut ends the cycle and hides both lasers.
			if( phase == Phase.ColorIn )
			{
				phase = Phase.ColorOut;
				mat.color = colorTo;
			}
			else if( phase == Phase.ColorOut )
			{
				this.phase = Phase.Wait;
				mat.color = colorFrom;
				laserIn.SetActive( false );
				laserOut.SetActive( false );
			}
			this.timer = 0f;
		}

		if( phase == Phase.ColorIn || phase == Phase.ColorOut )
		{
			// Example with timeColorMove 2 and timer 0.5: ColorIn evaluates the curve at 0.25,
			// while ColorOut evaluates it at 0.75, so the color runs back toward colorFrom.
			offset = timer / timeColorMove;
			if( phase == Phase.ColorOut ){ offset = 1.0f - offset; }
			mat.color = Color.Lerp( colorFrom, colorTo, colorCurve.Evaluate( offset ) );
		}
	}

	public void SetLaser( bool isEnableIn, bool isEnableOut )
	{
		this.isEnableIn = isEnableIn;
		this.isEnableOut = isEnableOut;
	}
	public void SetInput( bool value )
	{
		this.isInput = value;
	}
}
