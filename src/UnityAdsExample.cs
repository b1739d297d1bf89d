/*
 * Shows an ad when one is ready; otherwise does nothing.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsExample: MonoBehaviour
{
    public void ShowAd()
    {
        if (Advertisement.IsReady())
        {
            Advertisement.Show();
        }
    }
}
