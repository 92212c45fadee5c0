/*
 * Shifts the bar's texture offset by power−1 and its local x by four times that; power 0.5 gives
 * −0.5 and −2.
 */
using UnityEngine;

public class Powebar : MonoBehaviour 
{
	public Renderer powerbarRenderer;
	public Transform powerbarTranform;


	public void UpdatePowerbar(float power)
	{
		powerbarRenderer.material.mainTextureOffset = new Vector2(power-1,0f);
		powerbarTranform.SetLocalPositionX((power-1) * 4f);

	}
}
