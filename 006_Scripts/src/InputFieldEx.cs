/*
 * Raises onSubmit when editing ends through a submit button or the Return key with non-empty text,
 * and can reactivate the input field afterwards.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof (InputField))]
public class InputFieldEx : MonoBehaviour
{
    InputField _inputField;
    public UnityEvent onSubmit;

    public bool KeepInputFieldActive = false; // When set to true the input field will be selected after input

    void Awake()
    {
        _inputField = GetComponent<InputField>();
        _inputField.onEndEdit.AddListener(OnEndEdit);
    }

    public void OnEndEdit(string textValue)
    {
        if (!string.IsNullOrEmpty(textValue))
        {
            // onEndEdit also fires when the field only loses focus; checking for a key press in
            // this frame separates a real submit from clicking away.
            if (Input.GetButtonDown("Submit") || Input.GetKeyDown(KeyCode.Return))
            {
                SendSubmitEvent();
                if (KeepInputFieldActive)
                {
                    SelectInputField();
                }
            }
        }
    }

    private void SelectInputField()
    {
        _inputField.ActivateInputField();
    }

    void SendSubmitEvent()
    {
        if(onSubmit != null)
            onSubmit.Invoke();
    }
}
