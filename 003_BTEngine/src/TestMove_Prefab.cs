/*
 * Moves a NavMeshAgent relative to the camera view, using keyboard axes in Update or a caller's
 * direction and speed in MoveFoward.
 */
using UnityEngine;

public class TestMove_Prefab : MonoBehaviour
{
    public Camera mCamera;
    Vector3 Camerapos = Vector3.zero;
    Transform transformCameraChace;
    Transform transformChace;
    NavMeshAgent agent;
    // Use this for initialization
    void Start()
    {
        agent = gameObject.GetComponent<NavMeshAgent>();
        transformChace = this.transform;
    }

    // Update is called once per frame
    void Update()
    {
        float v = Input.GetAxisRaw("Vertical");
        float h = Input.GetAxisRaw("Horizontal");
        if (v != 0 || h != 0)
        {
            // The target is two units along the camera's forward and right axes, held at the
            // current height; this path leaves the agent's speed unchanged.
            Vector3 pos = transformChace.position + (mCamera.transform.forward * v + mCamera.transform.right * h) * 2;
            pos.y = transformChace.position.y;
            agent.SetDestination(pos);
        }
    }

    /// <summary>
    /// dir.x is the sideways share and dir.z the forward share; the speed is set on the agent
    /// before the new destination.
    /// </summary>
    public void MoveFoward(Vector3 dir, float speed)
    {
        Vector3 targetPos = transformChace.position + (mCamera.transform.forward * dir.z + mCamera.transform.right * dir.x) * 2;
        targetPos.y = transformChace.position.y;
        agent.speed = speed;
        agent.SetDestination(targetPos);
    }

    public void OnEvent()
    {
    }
}
