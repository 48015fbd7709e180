/*
 * A player row model, a populator that binds each model to the TopPlayerEntryView on its spawned
 * prefab, and that view, which copies the name and city and formats the rank and Elo as strings.
 */
using Evolution.Interfaces;
using UnityEngine;

public class TopPlayerModel
{
    public string Name;
    public int Position;
    public string InventoryJson;
    public string City;
    public int Elo;
}

/// <summary>
/// Lists the best player of each city, one Prefab (with a TopPlayerEntryView) per player.
/// </summary>
public class TopPlayersPopulator : ModelListPopulator<TopPlayerModel>
{
    protected override void Bind(GameObject entry, TopPlayerModel model)
    {
        // The prefab must carry a TopPlayerEntryView. Otherwise GetComponent returns null and the
        // assignment throws.
        entry.GetComponent<TopPlayerEntryView>().Model = model;
    }
}

public class TopPlayerEntryView : MonoBehaviour, IViewModel<TopPlayerModel>
{
    public string Name;
    public string Position;
    public string City;
    public string Elo;

    private TopPlayerModel _model;

    public TopPlayerModel Model
    {
        get { return _model; }
        set
        {
            _model = value;
            Name = value.Name;
            Position = value.Position.ToString();
            City = value.City;
            Elo = value.Elo.ToString();
        }
    }
}
