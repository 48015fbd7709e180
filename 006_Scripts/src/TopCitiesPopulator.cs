/*
 * A plain city row model, a populator that binds each model to the TopCityEntryView on its spawned
 * prefab, and that view, which turns the rank and count into display strings.
 */
using Evolution.Interfaces;
using UnityEngine;

public class TopCityModel
{
    public string Name;
    public int Position;
    public int Value;

    public TopCityModel(string name, int position, int value)
    {
        Name = name;
        Position = position;
        Value = value;
    }
}

/// <summary>
/// Lists cities with their rank and count, one Prefab (with a TopCityEntryView) per city.
/// </summary>
public class TopCitiesPopulator : ModelListPopulator<TopCityModel>
{
    protected override void Bind(GameObject entry, TopCityModel model)
    {
        // The prefab must carry a TopCityEntryView. Otherwise GetComponent returns null and the
        // assignment throws.
        entry.GetComponent<TopCityEntryView>().Model = model;
    }
}

public class TopCityEntryView : MonoBehaviour, IViewModel<TopCityModel>
{
    public string Name;
    public string Position;
    public string Value;

    private TopCityModel _model;

    public TopCityModel Model
    {
        get { return _model; }
        set
        {
            _model = value;
            Name = value.Name;
            // Position and Value become strings in the current culture's number format.
            Position = value.Position.ToString();
            Value = value.Value.ToString();
        }
    }
}
