// A small working replacement for the Simple Waypoint System asset: a path of waypoints, and a mover
// that really drives its object along them.
using UnityEngine;

namespace SWS {
    public class PathManager : MonoBehaviour {
        public Transform[] waypoints;
    }

    public class splineMove : MonoBehaviour {
        public PathManager pathContainer;
        public bool onStart;
        public int startPoint;
        public int currentPoint;
        public float speed = 5;
        bool moving;

        public void StartMove() {
            currentPoint = startPoint;
            transform.position = pathContainer.waypoints[startPoint].position;
            moving = true;
        }

        void Update() {
            if (!moving) return;
            if (currentPoint == pathContainer.waypoints.Length - 1) {
                moving = false;
                gameObject.SendMessage("OnPathCompleted");
                return;
            }
            Vector3 toNext = pathContainer.waypoints[currentPoint + 1].position - transform.position;
            float step = speed * Time.deltaTime;
            if (toNext.magnitude <= step) currentPoint++;
            transform.position += toNext * System.Math.Min(1, step / toNext.magnitude);
        }
    }
}
