/*
 * Every frame, also in edit mode, writes Tint, Offset and Tiling into the material of the Graphic
 * on this object. Offset and Tiling go to the texture property named by TextureName. GetMaterial
 * caches the Graphic and the tint property ID on first use and then returns its material.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode, RequireComponent(typeof(Graphic))]
public class UIShineController : MonoBehaviour 
{    
    public Vector2 Offset = Vector2.zero;

    public Vector2 Tiling = Vector2.one;

    public Color Tint = Color.white;

    public string TextureName = "_ShineTex";

    private Renderer _renderer;

    private Graphic _image;

    private int _tintHash;

    void Awake()
    {
        GetMaterial();
    }

    private Material GetMaterial()
    {
        if (_image != null)
            return _image.material;

        _tintHash = Shader.PropertyToID("_ShineTint");
        _image = GetComponent<Graphic>();

        return _image.material;
    }

	// Update is called once per frame
	void Update () 
    {
        var material = GetMaterial();
        

        material.SetColor(_tintHash, Tint);

        material.SetTextureOffset(TextureName, Offset);

        material.SetTextureScale(TextureName, Tiling);
	}
}
