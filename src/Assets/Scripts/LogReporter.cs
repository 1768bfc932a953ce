/*
 * Shows log lines in a UI list as copies of a template, through one static instance. Each line's
 * first child shows the uppercased tag and its second the uppercased message, colored by level.
 * The clear button appears with the first line and hides when the list is cleared.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
public class LogReporter : MonoBehaviour {
    public static LogReporter instance;
    public Transform LogTextParent;
    public Transform LogTextTemplate;
    public Button btnClear;

    private void Awake()
    {
        if(instance == null)
        {
            instance = this;
        } else
        {
            Destroy(gameObject);
        }
    }


    public void LogReport(string tag,string log,LogLevel type)
    {
       Transform t = GetLogText();
      Text tagText  = t.GetChild(0).GetComponent<Text>();
      Text logText = t.GetChild(1).GetComponent<Text>();
        tagText.text = tag.ToUpper();
        logText.text = log.ToUpper();
        switch (type) {
            case LogLevel.COMMOM:
                logText.color = Color.gray;
                break;
            case LogLevel.SUCCESS:
                logText.color = Color.cyan;
                break;
            case LogLevel.FAILURE:
                // Failures are placed first in the list, while other lines are appended at the
                // end, so each failure appears above all earlier lines.
                t.SetAsFirstSibling();
                logText.color =Color.red;
                break;
        }

    }

    Transform GetLogText()
    {
        if (!btnClear.IsActive())
        {
            btnClear.gameObject.SetActive(true);
        }
        Transform _logText= Instantiate(LogTextTemplate);
        _logText.SetParent(LogTextParent);
        _logText.localScale = Vector3.one;
        _logText.SetAsLastSibling();
        _logText.gameObject.SetActive(true);
        return _logText;
        
    }


    public void OnClearButtonPressed()
    {
        foreach(Transform child in LogTextParent)
        {
            // The template is skipped so later copies can still be made, and because Destroy is
            // deferred to the end of the frame, removing children inside this loop works.
            if(child != LogTextTemplate)
            {
                Destroy(child.gameObject);
            }
        }
        btnClear.gameObject.SetActive(false);
    }
}
