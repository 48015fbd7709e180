/*
 * Converts its Text's content to upper case at the moment chosen by ExecuteOn.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class UITextToUpper : MonoBehaviour
{
	private Text _text;
    public UpdateOn ExecuteOn = UpdateOn.Start;

	private Text Text
	{
		get { return _text ?? (_text = GetComponent<Text>()); }
	}

    private void Awake()
    {
        if (ExecuteOn == UpdateOn.Awake)
            Execute();
    }

    private void OnEnable()
    {
        // In Awake and Start modes the text is converted again on each enable, so text changed
        // while the object was disabled gets converted too.
        if (ExecuteOn == UpdateOn.Awake || ExecuteOn == UpdateOn.Start)
            Execute();
    }

    private void Start()
    {
        if (ExecuteOn == UpdateOn.Start)
            Execute();
    }

    private void Update()
    {
        // In Update mode the text is rewritten every frame.
        if (ExecuteOn != UpdateOn.Update)
            return;
        Execute();
    }

    [ContextMenu("Execute")]
    private void Execute()
    {
        Text.text = Text.text.ToUpper();
    }
}
