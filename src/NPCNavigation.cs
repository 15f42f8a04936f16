/*
 * Sends this agent toward target once at start; Update does nothing afterwards.
 */
using UnityEngine;

public class NPCNavigation : MonoBehaviour {

    public Transform target;
    NavMeshAgent agent;

    void Start () 
    {
        agent = GetComponent<NavMeshAgent>();
        agent.SetDestination(target.position);
    }

    void Update () 
    {
    }
}
