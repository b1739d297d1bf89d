/*
 * Shows an ad on the first main-menu start and then on every sixth start after that, counting
 * starts in the vecesPrincipal preference.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityStandardAssets.Vehicles.Car;

public class SimpleAdScript : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        if (!PlayerPrefs.HasKey("vecesPrincipal"))
        {
            PlayerPrefs.SetInt("vecesPrincipal", 1);

            Advertisement.Initialize("YOUR_GAME_ID", false);
            StartCoroutine(ShowAdWhenReady());
        }
        else
        {
            int vecesMenuPrincipal = PlayerPrefs.GetInt("vecesPrincipal");
            ++vecesMenuPrincipal;
            // The counter runs from 1 to 6 between ads: a stored 6 becomes 7 here, an ad shows and
            // 1 is saved.
            if (vecesMenuPrincipal == 7)
            {
                Advertisement.Initialize("YOUR_GAME_ID", false);
                StartCoroutine(ShowAdWhenReady());
                vecesMenuPrincipal = 1;
            }
            PlayerPrefs.SetInt("vecesPrincipal", vecesMenuPrincipal);
        }


    }


    IEnumerator ShowAdWhenReady()
    {
        // Polls once per frame until an ad is ready, then shows it.
        while (!Advertisement.IsReady())
        {
            yield return null;
        }

        Advertisement.Show();
    }
}
