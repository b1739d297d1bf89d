/*
 * Data-only component: a waypoint number plus first and last flags.
 */
using UnityEngine;

namespace UnityStandardAssets.Vehicles.Car
{
    public class WaypointPlayer : MonoBehaviour
    {
        public int numeroWayPoint;
        public bool esUltimo;
        public bool esPrimero;
    }
}
