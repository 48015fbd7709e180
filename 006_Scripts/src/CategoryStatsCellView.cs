/*
 * Row view for one category's statistics. Setting Model derives the category key, its localized
 * name, a progress fraction and a percent text. Because the setter uses _localization, Model must
 * be set after Awake has run.
 */
using System;
using Evolution;
using Evolution.Common;
using Evolution.Interfaces;
using JetBrains.Annotations;
using UnityEngine;

public class CategoryStatsCellView : MonoBehaviour, IViewModel<CategoryStats>
{
	private ILocalization _localization;
	private CategoryStats _model;

	public CategoryStats Model
	{
		[UsedImplicitly]
		get
		{
			return _model;
		}
		set
		{
			_model      = value;
		    CategoryKey = _model.Category;
		    Category    = _localization.GetText(CategoryKey);
            // CorrectPercentage is clamped to 0..1 for both values. For example, 0.756 gives
            // Progress 0.756 and a P0 text of 76 percent, while 1.3 is capped to 1.
            Progress    = Mathf.Clamp01(_model.CorrectPercentage);
			Percent     = string.Format("{0:P0}", Mathf.Clamp01(_model.CorrectPercentage));
		}
	}

    public string CategoryKey;
    public string Category = "Geschichte";
	public string Percent  = "100 %";
    public float  Progress = 1f;

    void Awake()
	{
		_localization = ServiceLocator<ServiceContainer>.Instance.GetService<ILocalization>();
	}
}
