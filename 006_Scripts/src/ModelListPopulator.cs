using Evolution.Common;
using Evolution.Interfaces;
using UnityEngine;

/// <summary>
/// Lists models, one Prefab per model under Content or this transform, each shown by Bind.
/// </summary>
public abstract class ModelListPopulator<TModel> : MonoBehaviour, IViewModel<TModel[]>
{
    public GameObject Prefab;
    public Transform Content;

    private TModel[] _model;

    public TModel[] Model
    {
        get { return _model; }
        set
        {
            _model = value;
            var parent = Content != null ? Content : transform;
            parent.DestroyChildren();
            foreach (var item in value)
            {
                var go = Instantiate(Prefab);
                go.transform.SetParent(parent, false);
                Bind(go, item);
            }
        }
    }

    protected abstract void Bind(GameObject entry, TModel model);
}
