using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityStandardAssets.Vehicles.Car
{
    /// <summary>
    /// Forwards a press to the scene's GameController to pause the race.
    /// </summary>
    public class Pausar : MonoBehaviour
    {
        public GameObject gameController;

        /// <summary>
        /// Has the IPointerDownHandler signature but the class does not declare that interface.
        /// </summary>
        public void OnPointerDown(PointerEventData data)
        {
            Debug.Log("wuq");
            gameController.GetComponent<GameController>().Pausar();
        }
    }
}
