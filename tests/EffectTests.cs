/*
 * Tests the gem change effect's timing against host time, and checks how UIViewport places its
 * camera between two marker transforms. It also round-trips the param string helpers of
 * PlatformUtils. The effect test runs host time in steps so it can check the state between the
 * tween's end and the later hide.
 */
using Octopus.Common;
using UnityEngine;
using Xunit;

public class EffectTests : HostTest
{
	[Fact]
	public void GemChangeEffectShowsTheChangeThenHidesASecondAfterItsTween()
	{
		GameObject go = new GameObject("GemEffect");
		GemChangeEffect effect = go.AddComponent<GemChangeEffect>();
		effect.gemLabel = go.AddComponent<UILabel>();
		effect.startColor = new Color(1f, 1f, 1f, 1f);
		effect.destColor = new Color(1f, 1f, 1f, 0f);
		// The object starts inactive so the test can check that playing the effect activates it.
		go.SetActive(false);

		effect.PlayGemChangeEffect(5);
		Assert.Equal("+5", effect.gemLabel.text);
		Assert.True(go.activeSelf);
		// After 0.25 s the tween is expected to be done: the label has moved to y -25 and its
		// color has reached destColor.
		Host.Run(0.25f);
		Assert.Equal(new Vector3(0f, -25f, 0f), go.transform.localPosition);
		Assert.Equal(effect.destColor, effect.gemLabel.color);
		// At 0.25 + 0.9 = 1.15 s the object is still active, and at 1.35 s it is inactive, so the
		// hide falls about a second after the tween ends.
		Host.Run(0.9f);
		Assert.True(go.activeSelf);
		Host.Run(0.2f);
		Assert.False(go.activeSelf);

		// Playing again resets the position and color to their start values, and a negative change
		// is shown with its own minus sign.
		effect.PlayGemChangeEffect(-5);
		Assert.Equal("-5", effect.gemLabel.text);
		Assert.Equal(Vector3.zero, go.transform.localPosition);
		Assert.Equal(effect.startColor, effect.gemLabel.color);

		effect.PlayInsufficientGemEffect();
		Assert.Equal("余额不足", effect.gemLabel.text);
	}

	[Fact]
	public void UIViewportSetsItsCameraFromTheMarkers()
	{
		GameObject main = new GameObject("Main Camera");
		main.AddComponent<Camera>().orthographicSize = 300f;
		main.transform.localPosition = new Vector3(400f, 300f, 0f);
		GameObject tl = new GameObject("TopLeft");
		tl.transform.localPosition = new Vector3(100f, 500f, 0f);
		GameObject br = new GameObject("BottomRight");
		br.transform.localPosition = new Vector3(300f, 200f, 0f);
		UIViewport viewport = new GameObject("Viewport").AddComponent<UIViewport>();
		viewport.topLeft = tl.transform;
		viewport.bottomRight = br.transform;

		Host.Frame();

		Camera camera = viewport.GetComponent<Camera>();
		// The expected rect matches a view of 0..800 by 0..600 around the camera at (400, 300)
		// with orthographic size 300. The markers span x 100..300 and y 200..500, so x = 100/800,
		// width = 200/800, y = 200/600 and height = 300/600.
		Assert.Equal(new Rect(0.125f, 200f / 600f, 0.25f, 0.5f), camera.rect);
		Assert.Equal(0.5f, camera.orthographicSize);
	}

	[Fact]
	public void ParamStringsRoundTrip()
	{
		string[] values = { "a", null, "", "中文|x" };
		// null is written as (n), the empty string as (z) and "a" in encoded form, all joined by
		// |. The round trip of "中文|x" shows that a | inside a value survives.
		Assert.Equal("YQ==|(n)|(z)", PlatformUtils.CreateParamString("a", null, ""));
		Assert.Equal(values, PlatformUtils.ParseParamString(PlatformUtils.CreateParamString(values)));
		Assert.Equal("", PlatformUtils.CreateParamString());
		Assert.Empty(PlatformUtils.ParseParamString(""));
		Assert.Empty(PlatformUtils.ParseParamString(null));
	}
}
