/*
 * Loads the circuito02 scene in the background when Jugar runs, holding activation until loading
 * reaches 0.9, then letting it switch in.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;


public class CargarAsincrono : MonoBehaviour
{
    private AsyncOperation load;

    public void Jugar()
    {
        StartCoroutine("InitializeMainScene");
    }

    private IEnumerator InitializeMainScene()
    {
        load = SceneManager.LoadSceneAsync("circuito02");
        load.allowSceneActivation = false;
        // With activation held, Unity stops progress at 0.9, so the loop waits for that value, not
        // 1.
        while (load.progress < 0.9f)
        {
            print(load.progress + "%");
            yield return null;
        }

        load.allowSceneActivation = true;
        yield return load;
    }

}
