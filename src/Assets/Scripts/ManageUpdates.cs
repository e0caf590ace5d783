/*
 * Compares the build number held by General against a version line downloaded from an update
 * server and, if they differ, asks the UI to show the update menu, flagged as mandatory or not.
 * Start launches the download coroutine only when its local flag is zero or below, and
 * GoToUpdatePage opens the update page in the browser.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class ManageUpdates : MonoBehaviour
{
    public string url;

    public General general;
    public GameObject manager;

    string newVersion;
    string mandatoryStr;

    void Awake()
    {
        manager = GameObject.FindGameObjectWithTag("Manager");
        general = manager.GetComponent<General>();
        url = "http://updates.example/version.txt";
    }

    void Start()
    {
        Debug.Log("Restore updates");
        int updateCheckDisabled = 1;
        if (updateCheckDisabled <= 0)
        {
            StartCoroutine(CheckForUpdates());
        }
    }

    IEnumerator CheckForUpdates()
    {
        Debug.Log("Checking update");
        WWW www = new WWW(url);
        yield return www;
        string versionInfo = www.text;
        // The response is read as version;mandatory with spaces removed, so "1.2 ; Yes" becomes
        // "1.2;Yes", giving newVersion "1.2" and mandatoryStr "yes".
        versionInfo = versionInfo.Replace(" ", string.Empty);
        Debug.Log("www: " + versionInfo);
        int sepIndex = versionInfo.IndexOf(";");
        newVersion = versionInfo.Substring(0, sepIndex);
        mandatoryStr = versionInfo.Substring(sepIndex + 1, versionInfo.Length - (sepIndex + 1)).ToLower();
        Debug.Log("Mandatory: x" + mandatoryStr + "x");
        Debug.Log("New version: x" + newVersion + "x");
        if (general.buildNumber == newVersion)
        {
            Debug.Log("CE is up to date. Your version is: " + general.buildNumber);
        }
        else
        {
            Debug.Log("Showing update menu");
            int isMandatory;
            // Only the lowercased text "yes" counts as mandatory; any other text gives 0.
            if (mandatoryStr == "yes") { isMandatory = 1; }
            else { isMandatory = 0; }
            general.manageUI.ShowUpdateMenu(isMandatory);
        }
    }

    public void GoToUpdatePage()
    {
        Application.OpenURL("http://updates.example/update.html");
    }
}
