/*
 * Decides at startup whether to ask for GDPR consent. A stored answer goes straight to MainMenu.
 * Otherwise the page at linq is fetched and its JSON read into Stats, and the question panel opens
 * only if the country field matches an entry in Codes. An empty response or an unlisted country
 * loads MainMenu. OpenY and OpenN store 1 or 0 under GDPR, the key Ads reads at start.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GetCountry : MonoBehaviour
{
    public GameObject PanelQ;
    public GameObject PanelY;
    public GameObject PanelN;

    public string linq;
    private string countryCode;
    public string[] Codes;
    private int consent;

    private void Start()
    {
        PanelQ.SetActive(false);
        PanelY.SetActive(false);
        PanelN.SetActive(false);
        if (PlayerPrefs.HasKey("GDPR"))
        {
            consent = PlayerPrefs.GetInt("GDPR");
            StartGame();
        }
        else
        {
            WWW www = new WWW(linq);
            StartCoroutine(GetCountryCode(www));
        }
    }

    IEnumerator GetCountryCode(WWW www)
    {
        // Waits for the request to finish. An empty body skips the question.
        yield return www;
        if (www.text.Length > 0)
        {
            Stats myStats = JsonUtility.FromJson<Stats>(www.text);
            countryCode = myStats.country;
            CheckCountry();
        }
        else
        {
            StartGame();
        }
    }

    void CheckCountry()
    {
        var listed = false;
        for (int i = 0; i < Codes.Length; i++)
        {
            // The match is an exact, case-sensitive string comparison.
            if (countryCode ==Codes[i])
            {
                listed = true;
                OpenQ();
                break;
            }
        }
        if (listed == false) StartGame();
    }

    public void LearnMore()
    {
        Application.OpenURL("http://studio.example/privacy-policy");
    }

    public void OpenQ()
    {
        PanelQ.SetActive(true);
    }

    public void OpenY()
    {
        // The answer is written to disk immediately with PlayerPrefs.Save.
        PlayerPrefs.SetInt("GDPR", 1);
        PlayerPrefs.Save();
        PanelY.SetActive(true);
    }

    public void OpenN()
    {
        PlayerPrefs.SetInt("GDPR", 0);
        PlayerPrefs.Save();
        PanelN.SetActive(true);
    }

    public void StartGame()
    {
        SceneManager.LoadScene("MainMenu");
    }

}

/// <summary>
/// Mirrors the JSON response, which JsonUtility fills by matching public field names. Only country
/// is read.
/// </summary>
public class Stats
{
    public string ip;
    public string hostname;
    public string city;
    public string region;
    public string country;
    public string loc;
    public string postal;
    public string org;
}
