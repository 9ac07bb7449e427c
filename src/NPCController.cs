/*
 * Each frame, steers the NavMeshAgent on this GameObject toward the world position of its
 * EnvQuery's best result, once one exists.
 */
using UnityEngine;

public class NPCController : MonoBehaviour
{
    private UnityEngine.AI.NavMeshAgent agent;
    private EnvQuery query;

    private void Start()
    {
        agent = GetComponent<UnityEngine.AI.NavMeshAgent>();
        query = GetComponent<EnvQuery>();
    }

    private void Update()
    {
        if (query != null && query.BestResult != null)
        {
            var newDestination = query.BestResult.GetWorldPosition();
            agent.SetDestination(newDestination);
        }
    }
}
