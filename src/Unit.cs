/*
 * Moves an object toward a target transform along a path requested from PathRequestManager.
 * Setting Target clears the old path and asks for a new one. The OnPathFound callback restarts the
 * FollowPath coroutine, which steps toward each waypoint at speed units per second and loops the
 * rail sound while moving. Path requests are ignored while the component is disabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Unit : MonoBehaviour {

    public Transform target;
    public float speed = 20;

    public float positionOffsetY;

    public Vector3[] path;
    int targetIndex;

    public Transform Target {
        get { return target; }
        set {
            target = value;
            // Cleared first so that the gizmos stop drawing the old route while the new request is
            // pending.
            path = new Vector3[0];
            RequestPath(target);
        }
    }

    private void Start() {

        positionOffsetY = transform.position.y;
        
    }

    public void RequestPath(Transform target) {
        if (enabled && target != null) {
            // No request is made when the target sits exactly on this object, since there is
            // nowhere to go.
            if (target.position != transform.position) {
                PathRequestManager.RequestPath(transform.position, target.position, OnPathFound);
            }
        }
    }

    public void OnPathFound(Vector3[] newPath, bool pathSuccessful) {
        if (pathSuccessful) {
            path = newPath;
            // The string-based Stop and Start let a newer path replace the running coroutine
            // rather than run beside it.
            StopCoroutine("FollowPath");
            StartCoroutine("FollowPath");
        }
    }

    IEnumerator FollowPath() {      
        Vector3 currentWaypoint = path[0];
        targetIndex = 0;
        bool done = false;
        while (!done) {
            // MoveTowards lands exactly on the waypoint once it is within one step, so this
            // equality test advances reliably. For example, speed 20 at 50 fps moves 0.4 units per
            // frame.
            if (transform.position == currentWaypoint) {
                targetIndex++;
                if (targetIndex >= path.Length) {
                    done = true;
                    continue;
                }
                currentWaypoint = path[targetIndex];
            }
            if (!SoundList.instance.railStatic.isPlaying) {
                SoundList.instance.railStatic.Play();
            }
            transform.position = Vector3.MoveTowards(transform.position, currentWaypoint, speed * Time.deltaTime);
            yield return null;
        }
        SoundList.instance.railStatic.Stop();
    }

    public void OnDrawGizmos() {
        if (path != null) {
            for (int i = targetIndex; i < path.Length; i++) {
                Gizmos.color = Color.black;
                Gizmos.DrawCube(path[i], Vector3.one * 1.1f);

                if (i == targetIndex) {
                    Gizmos.DrawLine(transform.position, path[i]);
                }
                else {
                    Gizmos.DrawLine(path[i - 1], path[i]);
                }
            }
        }
    }
}
