using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Queues path requests and hands them to Pathfinding one at a time. Needs Pathfinding on the same
/// GameObject.
/// </summary>
public class PathRequestManager : MonoBehaviour
{
    static PathRequestManager instance;

    private Queue<PathRequest> pathRequestQueue = new Queue<PathRequest>();
    private PathRequest currentPathRequest;
    private Pathfinding pathfinding;
    private bool isProcessingPath;

    void Awake()
    {
        instance = this;
        pathfinding = GetComponent<Pathfinding>();
    }

    public static void RequestPath(Vector3 pathStart, Vector3 pathEnd, System.Action<Vector3[], bool> callback)
    {
        instance.pathRequestQueue.Enqueue(new PathRequest(pathStart, pathEnd, callback));
        instance.TryProcessNext();
    }

    void TryProcessNext()
    {
        if (!isProcessingPath && pathRequestQueue.Count > 0)
        {
            currentPathRequest = pathRequestQueue.Dequeue();
            isProcessingPath = true;
            pathfinding.StartFindPath(currentPathRequest.pathStart, currentPathRequest.pathEnd);
        }
    }

    public void FinishedProcessingPath(Vector3[] path, bool success)
    {
        // Requests made from inside the callback wait in the queue until this one is done.
        currentPathRequest.callback(path, success);
        isProcessingPath = false;
        TryProcessNext();
    }

    struct PathRequest
    {
        public Vector3 pathStart;
        public Vector3 pathEnd;
        public System.Action<Vector3[], bool> callback;

        public PathRequest(Vector3 _start, Vector3 _end, System.Action<Vector3[], bool> _callback)
        {
            pathStart = _start;
            pathEnd = _end;
            callback = _callback;
        }
    }
}
