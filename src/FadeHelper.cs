/*
 * Extension methods on a UI Graphic that animate its color over time. Each public method starts a
 * coroutine on the graphic itself. Each frame, the coroutine advances a timer by Time.deltaTime
 * and lerps between a start and an end color. When the timer reaches the duration, it invokes the
 * optional callback. The overloads that take an AnimationCurve pass the normalized time through
 * the curve first. The other overloads lerp linearly.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public static class FadeHelper
{
    public static void FadeIn (this Graphic graphic, float fadeTime, AnimationCurve fadeCurve, float startAlpha, Action onComplete)
	{
		// The coroutine is hosted by the graphic's own component, so Unity stops it if that
		// GameObject is deactivated or destroyed, and onComplete then never fires.
		graphic.StartCoroutine (DoFadeIn (graphic, fadeTime, fadeCurve, startAlpha, onComplete));
	}

	private static IEnumerator DoFadeIn (Graphic graphic, float fadeTime, AnimationCurve fadeCurve, float startAlpha, Action onComplete)
	{
		Color endCol = graphic.color;
		// The end color keeps the current RGB and changes only the alpha.
		endCol.a = 1;
		
		Color startCol = graphic.color;
		// A negative startAlpha means the fade starts from the graphic's current alpha.
		if (startAlpha >= 0) 
		{
			startCol.a = startAlpha;
		}
		
		float fTimer = 0;
		// If fadeTime is zero or less, the loop never runs: the color is left as it is and
		// onComplete fires at once.
		while(fTimer < fadeTime)
		{
			// Time.deltaTime is scaled time, so a timeScale of 0 stalls the fade.
			fTimer += Time.deltaTime;
			
			// On the last frame fTimer can overshoot. For example, with fadeTime 0.5 and frames of
			// 0.2, the ratio goes 0.4, 0.8, 1.2.
			graphic.color = Color.Lerp(startCol, endCol, fadeCurve.Evaluate(fTimer / fadeTime));
			yield return null;
		}
		if (onComplete != null) {
			onComplete();
		}
	}
	
	
   public static void FadeOut (this Graphic graphic, float fadeTime, AnimationCurve fadeCurve, Action onComplete)
	{
		graphic.StartCoroutine (DoFadeOut (graphic, fadeTime, fadeCurve, onComplete));
	}

	private static IEnumerator DoFadeOut (Graphic graphic, float fadeTime, AnimationCurve fadeCurve, Action onComplete)
	{
		Color endCol = graphic.color;
		endCol.a = 0;
		
		Color startCol = graphic.color;

		float fTimer = 0;
		while(fTimer < fadeTime)
		{
			fTimer += Time.deltaTime;
			
			graphic.color = Color.Lerp(startCol, endCol, fadeCurve.Evaluate(fTimer / fadeTime));
			yield return null;
		}
		if (onComplete != null) {
			onComplete();
		}
	}
	
	public static void FadeIn (this Graphic graphic, float fadeTime, float startAlpha, Action onComplete)
	{
		graphic.StartCoroutine (DoFadeIn (graphic, fadeTime, startAlpha, onComplete));
	}

	private static IEnumerator DoFadeIn (Graphic graphic, float fadeTime, float startAlpha, Action onComplete)
	{
		Color endCol = graphic.color;
		endCol.a = 1;
		
		Color startCol = graphic.color;
		if (startAlpha >= 0) 
		{
			startCol.a = startAlpha;
		}
		
		float fTimer = 0;
		while(fTimer < fadeTime)
		{
			fTimer += Time.deltaTime;
			
			// Color.Lerp clamps its factor to 0..1, so an overshoot such as 1.2 lands exactly on
			// endCol.
			graphic.color = Color.Lerp(startCol, endCol, fTimer / fadeTime);
			yield return null;
		}
		if (onComplete != null) {
			onComplete();
		}
	}
	
	
   public static void FadeOut (this Graphic graphic, float fadeTime, Action onComplete)
	{
		graphic.StartCoroutine (DoFadeOut (graphic, fadeTime, onComplete));
	}

	private static IEnumerator DoFadeOut (Graphic graphic, float fadeTime, Action onComplete)
	{
		Color endCol = graphic.color;
		endCol.a = 0;
		
		Color startCol = graphic.color;

		float fTimer = 0;
		while(fTimer < fadeTime)
		{
			fTimer += Time.deltaTime;
			
			graphic.color = Color.Lerp(startCol, endCol, fTimer / fadeTime);
			yield return null;
		}
		if (onComplete != null) {
			onComplete();
		}
	}
	
	public static void ColorTo (this Graphic graphic, float time, Color endColor, Action onComplete)
	{
		graphic.StartCoroutine (DoColorTo (graphic, time, endColor, onComplete));
	}

	private static IEnumerator DoColorTo (Graphic graphic, float time, Color endColor, Action onComplete)
	{
		// Unlike the fades, all four channels move toward endColor, starting from whatever color
		// the graphic has now.
		Color startCol = graphic.color;

		float fTimer = 0;
		while(fTimer < time)
		{
			fTimer += Time.deltaTime;
			
			graphic.color = Color.Lerp(startCol, endColor, fTimer / time);
			yield return null;
		}
		if (onComplete != null) {
			onComplete();
		}
	}

}
