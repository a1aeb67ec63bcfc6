/*
 * Turns the assigned blur effect on and off along with this component.
 */
using UnityEngine;

public class BlurController : MonoBehaviour
{
	public UnityStandardAssets.ImageEffects.Blur eff_blur;

	void OnEnable()
	{
		if(eff_blur!=null)
		{
			eff_blur.enabled=true;
		}
	}

	void OnDisable()
	{
		
		if(eff_blur!=null)
		{
			eff_blur.enabled=false;
		}
	}
}
