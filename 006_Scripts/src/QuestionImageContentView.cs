/*
 * Extends the question view with a source line, an optional link and an image loaded from cache,
 * and shows a hand marker once a question with a link is over.
 */
using Evolution;
using Evolution.Common;
using UnityEngine;

public class QuestionImageContentView : QuestionContentView
{
    [HideInInspector]
    public string Url;
    public Sprite Image;
    public string Source;
    public bool ShowHand;

    private ILocalization _localization;

    private void Awake()
    {
        // Localization must be resolved here before any Model assignment, because the setter uses
        // it to build the source line.
        _localization = ServiceLocator<ServiceContainer>.Instance.GetService<ILocalization>();
    }

    public override QuizCore.Game.BeerQuestion Model
    {
        get { return base.Model; }
        set
        {
            base.Model = value;
            // An empty source gives an empty string; otherwise the localized label and source are
            // joined as "label: source".
            Source = string.IsNullOrEmpty(value.Source) ? string.Empty : string.Format("{0}: {1}", _localization.GetText("Source"), value.Source);
            Url = value.Url;

            var imageTexture = Model.Data.LoadFromCache() as Texture2D;
            // On a cache miss Image keeps whatever sprite it held before; when found, the sprite
            // covers the whole texture with a centred pivot.
            if (imageTexture != null)
            {
                Image = Sprite.Create(imageTexture,
                    new Rect(0, 0, imageTexture.width, imageTexture.height), new Vector2(0.5f, 0.5f));    
            }
        }
    }

    public override bool QuestionOver
    {
        get { return base.QuestionOver; }
        set
        {
            base.QuestionOver = value;
            // ShowHand is only ever set to true here, and only when the question is over and has a
            // link.
            if (value && !string.IsNullOrEmpty(Url))
            {
                ShowHand = true;
            }
        }
	}
}
