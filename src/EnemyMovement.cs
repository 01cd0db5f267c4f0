using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(Collider))]
public class EnemyMovement : MonoBehaviour {
    public float movementSpeed = 10f;    //set speed through method setter
    public float movementSpeedModifier = 1f;    //ONLY FOR MODIFIER
    private NavMeshAgent navAgent;
    public Transform navTarget;  //set waypoint through method setter

    // Use this for initialization
    void Start () {
        // A Rigidbody and a NavMeshAgent are also needed. If any component is missing, navAgent
        // stays null.
        if (GetComponent<Rigidbody>() == null || GetComponent<Collider>() == null || GetComponent<NavMeshAgent>() == null)
        {
            Debug.LogError(gameObject.name + " has no RigidBody and/or Collider and/or NavMeshAgent component, which is needed to interact with physics/navigation system!");
        }
        else
        {
            navAgent = GetComponent<NavMeshAgent>();
            // Speed is the base times the modifier, so 10 × 0.5 gives 5.
            navAgent.speed = movementSpeed * movementSpeedModifier;

        }
    }
    
    //manual transform to waypoint
    private void Update()
    {
        if(navTarget != null)
        {
            // The destination is refreshed every frame so a moving target is followed. Speed is
            // rebuilt from movementSpeedModifier, which SetSpeed sets, so a slow lasts until it is
            // reset.
            navAgent.SetDestination(navTarget.position);
            navAgent.speed = movementSpeed * movementSpeedModifier;
        }
        else
        {
            Debug.LogWarning(gameObject.name + " has no target? Kill self!");//suicide to prevent dereferenced nullpointer errors
            Destroy(gameObject);
            navTarget = transform;
        }
    }

    #region NavMesh Member Methods	

    /// <param name="target">Navigation destination in form of a transform.</param>
    public void SetTarget(Transform target)
    {
        navTarget = target;
    }

    /// <param name="speedModifier">Multiplier applied to the root movement speed.</param>
    public void SetSpeed(float speedModifier)
    {
        // Stored so Update keeps applying it; the agent, once cached by Start, is updated at once.
        movementSpeedModifier = speedModifier;
        if (navAgent)
        {
            navAgent.speed = movementSpeed * speedModifier;
        }
    }
    #endregion
}
