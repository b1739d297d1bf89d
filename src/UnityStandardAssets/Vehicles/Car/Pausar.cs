using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityStandardAssets.Vehicles.Car
{
    /// <summary>
    /// Forwards a press to the scene's GameController to pause the race.
    /// </summary>
    public class Pausar : MonoBehaviour, IPointerDownHandler
    {
        public GameObject gameController;

        /// <summary>
        /// Called by the event system when the pause button is pressed.
        /// </summary>
        public void OnPointerDown(PointerEventData data)
        {
            Debug.Log("wuq");
            gameController.GetComponent<GameController>().Pausar();
        }
    }
}
