using UnityEngine;

/// <summary>
/// First-order low-pass: each Put moves the held value the fraction hz (0..1) of the way to x.
/// </summary>
public class IIR
{
	Vector3 value;
	float hz;
	public IIR(float hz)
	{
		this.hz = hz;
	}
	public void SetHz(float hz)
	{
		this.hz = hz;
	}
	public Vector3 Put(Vector3 x)
	{
		value += (x - value) * hz;
		return value;
	}
	public void Hack(Vector3 x)
	{
		value = x;
	}
}

/// <summary>
/// The same filter for one float.
/// </summary>
public class IIR1d
{
	float value;
	float hz;
	public IIR1d(float hz)
	{
		this.hz = hz;
	}
	public void SetHz(float hz)
	{
		this.hz = hz;
	}
	public float Put(float x)
	{
		value += (x - value) * hz;
		return value;
	}
	public void Hack(float x)
	{
		value = x;
	}
}
