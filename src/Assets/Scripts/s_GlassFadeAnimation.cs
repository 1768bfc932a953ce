/*
 * Pulses the sprite's alpha between 0 and 0.3 under an additive shader. FadeIn waits delay and
 * ramps the alpha up, then FadeOut runs it down, up and down again before restarting FadeIn. Start
 * also plays the child "bird highlights" particle with a random start delay.
 */
using UnityEngine;
using System.Collections;

public class s_GlassFadeAnimation : MonoBehaviour {
	
	public Shader additiveVertex;
	private tk2dSprite glassObjectSprite;
	public float delay;
	
	// Use this for initialization
	void Start () 
	{
		GetComponent<Renderer>().material.shader = additiveVertex;
		glassObjectSprite = GetComponent<tk2dSprite>();
		StartCoroutine("FadeIn");		
		// Integer Random.Range excludes its upper bound, so the start delay is 1 to 4 seconds.
		transform.Find("bird highlights").GetComponent<ParticleSystem>().startDelay = Random.Range(1,5);
		transform.Find("bird highlights").GetComponent<ParticleSystem>().Play();
	}
	IEnumerator FadeIn()
	{
		yield return new WaitForSeconds(delay*GamePlay.TimeDecreaseFactor);
		float fadeDuration = 0f;
		while(fadeDuration < 0.3f)
		{
			// Steps of 0.03 every 0.025 scaled seconds take about 10 steps, roughly 0.25 s per
			// ramp at factor 1.
			fadeDuration += 0.03f;
			glassObjectSprite.color = new Color(1, 1, 1, fadeDuration);
			yield return new WaitForSeconds(0.025f*GamePlay.TimeDecreaseFactor);
		}
		StartCoroutine("FadeOut");
	}
	
	IEnumerator FadeOut()
	{
		float fadeDuration = 0.3f;
		while(fadeDuration > 0f)
		{
			fadeDuration -= 0.03f;
			glassObjectSprite.color = new Color(1, 1, 1, fadeDuration);
			yield return new WaitForSeconds(0.025f*GamePlay.TimeDecreaseFactor);
		}
		
		fadeDuration = 0f;
		while(fadeDuration < 0.3f)
		{
			fadeDuration += 0.03f;
			glassObjectSprite.color = new Color(1, 1, 1, fadeDuration);
			yield return new WaitForSeconds(0.025f*GamePlay.TimeDecreaseFactor);
		}

		fadeDuration = 0.3f;
		while(fadeDuration > 0f)
		{
			fadeDuration -= 0.03f;
			glassObjectSprite.color = new Color(1, 1, 1, fadeDuration);
			yield return new WaitForSeconds(0.025f*GamePlay.TimeDecreaseFactor);
		}

		StartCoroutine("FadeIn");
	}
	
}
