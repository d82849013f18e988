/*
 * Wraps the object's InputField: Awake finds or adds it and forwards its changes to
 * onValueChanged, and the other members pass straight through to it.
 */
using UnityEngine;
using UnityEngine.UI;

// A text field on top of the InputField of its object (added when missing).
public class SimpleInput : MonoBehaviour
{
    public System.Action<string> onValueChanged;
    InputField m_Field;

    void Awake()
    {
        m_Field = GetComponent<InputField>();
        if (!m_Field) m_Field = gameObject.AddComponent<InputField>();
        // The delegate is read when each change arrives, so a handler set after Awake still gets
        // events, and with no handler nothing is called.
        m_Field.onValueChanged.AddListener(s => { if (onValueChanged != null) onValueChanged(s); });
    }

    public string text
    {
        get { return m_Field.text; }
        set { m_Field.text = value; }
    }

    public void ActivateInputField()
    {
        m_Field.ActivateInputField();
    }

    public void DeactivateInputField(bool clearSelection)
    {
        m_Field.DeactivateInputField(clearSelection);
    }
}
