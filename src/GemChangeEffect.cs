/*
 * Shows a floating gem-change label with either a signed amount or a fixed insufficient-balance
 * text. It then activates the object, slides it down and fades its color over 0.2 seconds, and
 * deactivates it one second after the slide ends.
 */
using System;
using UnityEngine;

public class GemChangeEffect : MonoBehaviour
{
	private const String STRING_INSUFFICIENT_GEM = "余额不足";
	
	public UILabel gemLabel;
	
	public Color startColor;
	
	public Color destColor;
	
	public void PlayGemChangeEffect( int amount )
	{
		// Zero takes the minus branch, so 0 shows as "-0", -5 as "-5" and 5 as "+5".
		gemLabel.text = (amount > 0 ? "+" : "-") + Math.Abs( amount ).ToString();
		
		InternalPlayEffect();
	}

	public void PlayInsufficientGemEffect()
	{
		gemLabel.text = STRING_INSUFFICIENT_GEM;		
		InternalPlayEffect();
	}
	
	// Use this for initialization
	void Start ()
	{	
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	private void InternalPlayEffect()
	{
		// Cancels a hide still pending from an earlier play, so a quick second change is not cut
		// short.
		CancelInvoke( "OnEffectFinished" );
		
		NGUITools.SetActive( this.gameObject, true );
		
		transform.localPosition = Vector3.zero;
		
		gemLabel.color = startColor;
		
		// 创建并播放动画
		TweenPosition tweenPosition = TweenPosition.Begin( this.gameObject, 0.2f, new Vector3( 0f, -25f, 0f ) );
		
		tweenPosition.tweenGroup = 1;
		
		tweenPosition.SetOnFinished( delegate{
				// 在1秒后，结束特效、回归状态
			    this.Invoke( "OnEffectFinished", 1f );	
			}  );
		
		TweenColor tweenColor = TweenColor.Begin( this.gameObject, 0.2f, destColor );
		
		tweenColor.tweenGroup = 2;
	}
	
	private void OnEffectFinished()
	{
		NGUITools.SetActive( this.gameObject, false );
	}
}
