/*
 * Displays one quiz category. Init stores the category, which sets the localized title through the
 * Model setter, records the selection callback and looks up the icon by category name; Chosen
 * hands the category back to that callback.
 */
using System;
using Evolution;
using Evolution.Common;
using Evolution.Interfaces;
using QuizCore.Game;
using UnityEngine;

public class CategoryView : MonoBehaviour, IViewModel<BeerQuizCategory>
{
    public string CategoryTitle = "TestTitle Lorem Ipsum";

    public Sprite Icon;
    private ILocalization _localization;
    private BeerQuizCategory _model;
    private Action<BeerQuizCategory> onChosen;

    public BeerQuizCategory Model
    {
        get { return _model; }
        // Uses _localization, so Awake must have run before Model is set.
        set
        {
            _model = value;
            CategoryTitle = _localization.GetText(_model.Name);
        }
    }

    private void Awake()
    {
        _localization = Singleton<ServiceContainer>.Instance.GetService<ILocalization>();
    }

    public void Init(BeerQuizCategory category, CategoryIconMapper iconMapper, Action<BeerQuizCategory> choseCategory)
    {
        Model = category;
        onChosen = choseCategory;
        Icon = iconMapper.GetSprite(category.Name);
    }

    public void Chosen()
    {
        if (onChosen != null)
        {
            onChosen(Model);
        }
    }
}
