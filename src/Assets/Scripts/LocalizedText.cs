/*
 * Keeps a UI Text in step with a shared localization dictionary held by the General component on
 * the "Manager" object. When enabled, it replaces the displayed text with the entry for
 * technical_name, and PushToDictionary registers the current text under that key if it is absent.
 * References are fetched in Awake and fetched again inside PushToDictionary when it runs before
 * they are set.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizedText : MonoBehaviour
{
    GameObject manager;
    General general;

    Text text;
    public int dynamicTechnicalName;
    public string technical_name;
    
    void Awake()
    {
        GetAwakeComponents();
    }

    void GetAwakeComponents()
    {
        // GameObject.Find matches by name and only returns an active object named "Manager".
        manager = GameObject.Find("Manager");
        general = manager.GetComponent<General>();

        text = GetComponent<Text>();
        if (text == null)
        {
            Debug.LogWarning("Localizedtext text: null. Gameobject: " + gameObject.name);
        }
    }
    public void OnEnable()
    {
        UpdateFromDictionary();
    }

    public void UpdateFromDictionary()
    {
        if (technical_name == string.Empty)
        {
            return;
        }

        // if dictionary has technical_name
        if (general != null && general.localizationManager != null)
        {
            // A missing key logs a warning and leaves the current text unchanged.
            if (!general.localizationManager.dictionary.ContainsKey(technical_name))
            {
                Debug.LogWarning("Localizedtext: key not found: " + technical_name + ". Text: " + text.text);
                return;
            }
            text.text = general.localizationManager.dictionary[technical_name];
        }
    }

    public void PushToDictionary()
    {
        // Only a dynamicTechnicalName of zero leads to any work; any other value makes this method
        // do nothing.
        if (dynamicTechnicalName == 0)
        {
            if (technical_name == string.Empty)
            {
                // With an empty key, this branch only ensures the references are fetched and adds
                // nothing.
                if (text == null)
                {
                    GetAwakeComponents();
                }
            }
            else
            {
                if (general == null)
                {
                    GetAwakeComponents();
                }
                if (general.localizationManager == null)
                {
                    Debug.LogError("Locamanager null");
                    return;
                }
                if (general.localizationManager.dictionary == null)
                {
                    Debug.LogError("Locamagnaer.dictionary null");
                    return;
                }
                if (!general.localizationManager.dictionary.ContainsKey(technical_name))
                {
                    // Keys already present are left as they are, so the first text pushed for a
                    // key is the one stored.
                    general.localizationManager.AddPhrase(technical_name, text.text, -1);
                }
            }
        }
        
    }
}
