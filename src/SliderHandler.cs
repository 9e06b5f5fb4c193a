/*
 * Shows the slider's 0..1 value on thumbLabel, mapped into minValue..maxValue and rounded to round
 * decimals. For example, 0.25 over 0..200 shows 50.
 */
using System;
using UnityEngine;

public class SliderHandler : MonoBehaviour
{
	public UISlider slider;

	public UILabel thumbLabel;

	public float maxValue = 1f;

	public float minValue;

	public int round;

	public void OnValueChange()
	{
		float num = (float)Math.Round((double)(slider.value * (maxValue - minValue) + minValue), round);
		thumbLabel.text = num.ToString();
	}
}
