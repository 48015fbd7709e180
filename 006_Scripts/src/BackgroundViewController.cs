using UnityEngine;

public class BackgroundViewController : MonoBehaviour
{

	private Transform bgTransform;

    /// <summary>
    /// Stays idle until Progress is assigned; while it is null the background does not move.
    /// </summary>
    public IProgress Progress { get; set; }

	// Use this for initialization
	void Start ()
	{
		bgTransform = transform.GetChild(0);
	}
	
	// Update is called once per frame
	void Update ()
	{
	    if (Progress != null)
	    {
			// Moves the first child in depth only: progress 0 puts it at z 5, progress 1 at z
			// -5.1.
			bgTransform.localPosition = new Vector3(bgTransform.localPosition.x, bgTransform.localPosition.y, Mathf.Lerp(5f, -5.1f, Progress.GetProgress()));
	    }
		
	}
}
