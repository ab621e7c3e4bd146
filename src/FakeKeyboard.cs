/*
 * An on-screen keyboard that edits the text of one InputField at a time; Display retargets and
 * shows it, and Hide or its close button hides it. Update caches the caret and the selection start
 * and length while the field has focus, and the key handlers edit the text from that cache, since
 * pressing a key button can take focus from the field. Each child Button sends its own GameObject
 * to OnKeyClick, which types the label of keys that have a Text child and routes the rest by name.
 * Backspace is driven by a RepeatButton's Clicked and EndClick events instead.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class FakeKeyboard : MonoBehaviour
{
    public InputField targetField;
    public bool isUpperCase = true;
    /// <summary>
    /// Assigned in Start, so it stays null until a keyboard has started.
    /// </summary>
    static public FakeKeyboard Instance;

    /// <summary>
    /// Time of the last backspace that changed the text; it drives the 0.5 s hold delay.
    /// </summary>
    float _lastClick = -float.MaxValue;

    int _caretPosition;
    int _selectionLength;
    /// <summary>
    /// _isClicked marks a backspace hold in progress and _isFirst that its first repeat delay has
    /// not passed yet; EndClick resets both.
    /// </summary>
    bool _isFirst = true;
    bool _isClicked = false;

    void Start()
    {
        Instance = this;


        SwitchCase(isUpperCase);
        foreach (Button but in GetComponentsInChildren<Button>())
        {
            GameObject go = but.gameObject;
            // go is captured per iteration, so each listener reports its own button.
            but.onClick.AddListener(() => OnKeyClick(go));
        }

        GetComponentInChildren<RepeatButton>().Clicked += BackSpaceClicked;
        GetComponentInChildren<RepeatButton>().EndClick += BackSpaceEndClicked;

        // Starts hidden until Display activates it.
        gameObject.SetActive(false);
        // The close button is optional: if the child is absent the lookup throws and the exception
        // is ignored.
        try
        {
            Button close = transform.Find("CloseKeyBoard").GetComponent<Button>();
            close.onClick.AddListener(delegate ()
            {
                gameObject.SetActive(false);
            });
        }
        catch{}
    }

    void Update()
    {
        if (!targetField.isFocused)
            return;

        // Focus minus anchor is negative when the selection runs leftward, where the caret already
        // sits at its start. Example: anchor 2, focus 5, caret 5 gives length 3 and start 2.
        _selectionLength = (targetField.selectionFocusPosition - targetField.selectionAnchorPosition);
        _caretPosition = targetField.caretPosition;

        if (_selectionLength < 0)
            _selectionLength *= -1;
        else if (_selectionLength > 0)
            _caretPosition = targetField.caretPosition - _selectionLength;
    }

    void BackSpaceClicked(object sender, System.EventArgs e)
    {
        float delta = Time.time - _lastClick;
        // During a hold, further Clicked events are ignored until 0.5 s after the first deletion;
        // after that _isFirst clears and every event deletes one character.
        if (_isClicked)
        {
            if (_isFirst)
            {
                if (delta < 0.5f)
                    return;
                else
                    _isFirst = false;
            }
        }
        if (targetField.text.Length > 0)
        {
            if (targetField.text.Length > 0)
            {
                // A selection is deleted whole, from its cached start.
                if (_selectionLength > 0)
                {
                    targetField.text = targetField.text.Remove(_caretPosition, _selectionLength);
                    _selectionLength = 0;
                }
                else
                {
                    // Deletes the character before the caret, clamped to the last character; at
                    // caret 0 nothing is removed and the hold timer is not started.
                    int correctIndex = (_caretPosition - 1);
                    if (correctIndex >= targetField.text.Length)
                        correctIndex = targetField.text.Length - 1;

                    if (correctIndex < 0)
                        return;
                    try
                    {
                        targetField.text = targetField.text.Remove(correctIndex, 1);
                        _caretPosition--;

                        if (_caretPosition > targetField.text.Length)
                            _caretPosition = targetField.text.Length;
                        if (_caretPosition < 0)
                            _caretPosition = 0;

                        targetField.caretPosition = _caretPosition;
                    }
                    catch (System.Exception exp)
                    {
                        Debug.LogError(exp.Message + " targetField.text.Remove(" + correctIndex + ", " + 1 + ") targetField.text.Lenght = " + targetField.text.Length);
                    }
                }
                // Collapses any selection onto the caret.
                targetField.selectionFocusPosition = _caretPosition;
            }
            _lastClick = Time.time;

            _isClicked = true;
        }
    }

    void BackSpaceEndClicked(object sender, System.EventArgs e)
    {
        _isFirst = true;
        _isClicked = false;
    }

    public void Display(InputField target)
    {
        gameObject.SetActive(true);
        targetField = target;
    }

    void OnKeyClick(GameObject pObjClicked)
    {
        Text txt = pObjClicked.GetComponentInChildren<Text>();

        // Key labels follow the current case through SwitchCase, so typing a label types that
        // case.
        if (txt != null)
            AsciiKeyClicked(txt.text);
        else
            SpecialKeyClicked(pObjClicked);
    }

    void SpecialKeyClicked(GameObject pObjClicked)
    {
        switch (pObjClicked.name)
        {
            case "TouchShift":
                SwitchCase(!isUpperCase);
                break;

            case "Space":
                AsciiKeyClicked(" ");
                break;

            // Enter and Backspace do nothing here; backspace is handled through the RepeatButton
            // events wired in Start.
            case "TouchEnter":
                break;

            case "TouchBackspace":
                break;

            default:
                Debug.Log(pObjClicked.name);
                break;
        }
    }

    void SwitchCase(bool pCase)
    {
        isUpperCase = pCase;
        if (isUpperCase)
        {
            foreach (Text t in GetComponentsInChildren<Text>())
            {
                t.text = t.text.ToUpper();
            }
        }
        else
        {
            foreach (Text t in GetComponentsInChildren<Text>())
            {
                t.text = t.text.ToLower();
            }
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    void AsciiKeyClicked(string txt)
    {
        // Typing replaces a selection, so it is deleted before inserting.
        if (_selectionLength > 0)
        {
            targetField.text = targetField.text.Remove(_caretPosition, _selectionLength);
            _selectionLength = 0;
        }
        try
        {
            // Clamps in case the text shrank since Update cached the caret. Example: text "abc",
            // caret 1, key "X" gives "aXbc" with caret 2.
            if (_caretPosition > targetField.text.Length)
                _caretPosition = targetField.text.Length;

            targetField.text = targetField.text.Insert(_caretPosition, (txt));
            _caretPosition += txt.Length;

            if (targetField.text.Length <= _caretPosition)
            {
                _caretPosition = targetField.text.Length;
            }
            // Writes the caret to both position and focus so the field shows no selection.
            targetField.caretPosition=(_caretPosition);
            targetField.selectionFocusPosition=(_caretPosition);
        }
        catch (System.Exception exp)
        {
            Debug.LogError(exp.Message + " targetField.text.Insert(" + _caretPosition + ", " + txt + ") targetField.text.Lenght = " + targetField.text.Length);
        }
    }
}
