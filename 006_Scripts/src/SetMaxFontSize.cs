/*
 * Gives every listed Text one shared font size: the smallest best-fit size that any of them needs
 * to fit its own rect within MinTextSize and MaxTextSize. The result is divided by the scale
 * factor of the canvas found in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetMaxFontSize : MonoBehaviour 
{
	public int MinTextSize = 5;
	public int MaxTextSize = 35;

	public Text[] Texts;

	private Canvas _canvas;

	void Awake()
	{
		_canvas = FindObjectOfType<Canvas>();
	}

	public void Update()
	{
		TextGenerator generator = new TextGenerator();
		int minSize = 1000;
		foreach (var text in Texts)
		{
			// set settings of generator
			TextGenerationSettings textSettings = text.GetGenerationSettings(text.rectTransform.rect.size);
			textSettings.resizeTextForBestFit = true;
			textSettings.resizeTextMinSize = MinTextSize;
			textSettings.resizeTextMaxSize = MaxTextSize;
			// generate
			generator.Populate(text.text, textSettings);
			minSize = generator.fontSizeUsedForBestFit < minSize ? generator.fontSizeUsedForBestFit : minSize;
		}
		foreach (var text in Texts)
		{
			// Example: best-fit sizes 30 and 24 with scale factor 2 give every text font size 12.
			text.fontSize = (int)(minSize / _canvas.scaleFactor);
		}
	}
}
